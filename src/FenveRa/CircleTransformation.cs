/*
 * Picasso transformation that crops a bitmap to its centred square and paints that square as a
 * circle on a transparent ARGB bitmap, recycling the intermediate bitmaps.
 */
using Android.Graphics;
using Square.Picasso;
using System;

namespace FenveRa
{
    public class CircleTransformation : Java.Lang.Object, ITransformation
    {
        public Bitmap Transform(Bitmap source)
        {
            int size = Math.Min(source.Width, source.Height);

            // Centres the crop: a 300x200 source gives size 200, x 50 and y 0.
            int x = (source.Width - size) / 2;
            int y = (source.Height - size) / 2;

            Bitmap squaredBitmap = Bitmap.CreateBitmap(source, x, y, size, size);
            // CreateBitmap can return the source itself, so the source is recycled only when a
            // distinct copy was made.
            if (squaredBitmap != source)
            {
                source.Recycle();
            }

            Bitmap bitmap = Bitmap.CreateBitmap(size, size, Bitmap.Config.Argb8888);

            Canvas canvas = new Canvas(bitmap);
            Paint paint = new Paint();
            BitmapShader shader = new BitmapShader(squaredBitmap, Shader.TileMode.Clamp, Shader.TileMode.Clamp);
            paint.SetShader(shader);
            paint.AntiAlias = true;

            float r = size / 2f;
            canvas.DrawCircle(r, r, r, paint);

            squaredBitmap.Recycle();
            return bitmap;
        }

        /// <summary>
        /// Cache key Picasso uses to tell this transformation's results apart.
        /// </summary>
        public string Key => "circle";
    }
}
