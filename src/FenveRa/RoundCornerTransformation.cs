/*
 * Picasso transformation that redraws a loaded image with rounded corners. It paints a rounded
 * rectangle of the source's size into a new ARGB_8888 bitmap, filling it through a clamped
 * BitmapShader, so the pixels cut off at the corners stay transparent.
 */
using System;
using Android.Graphics;
using Square.Picasso;

namespace FenveRa
{
    public class RoundCornerTransformation : Java.Lang.Object, ITransformation
    {
        private float radius;

        public RoundCornerTransformation(float radiusInDp = 6f)
        {
            // The radius is converted from dp to pixels once, at construction; it defaults to 6
            // dp.
            this.radius = UtilAndroid.dpToPx(radiusInDp);
        }

        public Bitmap Transform(Bitmap source)
        {
            var width = source.Width;
            var height = source.Height;

            Bitmap bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(bitmap);
            Paint paint = new Paint();

            paint.AntiAlias = true;
            BitmapShader sharder = new BitmapShader(source, Shader.TileMode.Clamp, Shader.TileMode.Clamp);
            paint.SetShader(sharder);
            DrawCornerImage(canvas, paint, radius, width, height);

            // The source is recycled because a new bitmap is returned, which Picasso requires of a
            // transformation.
            source.Recycle();

            return bitmap;
        }

        public void DrawCornerImage(Canvas canvas, Paint paint, float radius, int right, int bottom)
        {
            canvas.DrawRoundRect(new RectF(0, 0, right, bottom), radius, radius, paint);
        }

        public string Key
        {
            // Picasso uses this key when caching transformed images.
            get { return "RoundCornerTransformation"; }
        }
    }
}
