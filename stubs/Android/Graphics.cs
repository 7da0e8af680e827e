// Stand-in for Android.Graphics, drawables, Android.Text spans and Android.Animation: values are kept, nothing is drawn.
using System;
using System.Globalization;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Graphics
{
    public struct Color(byte r, byte g, byte b, byte a = 255)
    {
        public byte A => a;
        public byte R => r;
        public byte G => g;
        public byte B => b;
        public static Color Black => new(0, 0, 0);
        public static Color White => new(255, 255, 255);
        public static Color Transparent => new(0, 0, 0, 0);
        public int ToArgb() => a << 24 | r << 16 | g << 8 | b;
        public static explicit operator int(Color c) => c.ToArgb();
        public static explicit operator Color(int argb) => new((byte)(argb >> 16), (byte)(argb >> 8), (byte)argb, (byte)(argb >> 24));
        public override string ToString() => "#" + ToArgb().ToString("X8");

        public static Color ParseColor(string colorString)
        {
            // Named colors such as "red" throw here, unlike Android, which accepts them.
            if (colorString?.StartsWith('#') == true && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString[1..], NumberStyles.HexNumber, null, out var v))
                return (Color)(int)(colorString.Length == 7 ? v | 0xFF000000 : v);
            throw new Java.Lang.IllegalArgumentException("Unknown color");
        }
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public class Typeface : Java.Lang.Object
    {
        public TypefaceStyle Style { get; private init; }
        public string Source { get; private init; }
        /// <summary>
        /// A missing asset is not detected and gives a typeface anyway, unlike Android, which
        /// throws.
        /// </summary>
        public static Typeface CreateFromAsset(Content.Res.AssetManager mgr, string path) => new() { Source = path };
    }

    public class Paint : Java.Lang.Object
    {
        public bool AntiAlias { get; set; }
        public bool FakeBoldText { get; set; }
        public float TextSkewX { get; set; }
        public Color Color { get; set; }
        public Typeface Typeface { get; private set; }
        public Shader Shader { get; private set; }
        public Typeface SetTypeface(Typeface typeface) => Typeface = typeface;
        public Shader SetShader(Shader shader) => Shader = shader;
    }

    public class Bitmap : Java.Lang.Object
    {
        public class Config : Java.Lang.Object
        {
            public static Config Argb8888 { get; } = new();
        }

        public int Width { get; private init; }
        public int Height { get; private init; }
        public string Source { get; init; }
        public bool IsRecycled { get; private set; }
        public void Recycle() => IsRecycled = true;

        public static Bitmap CreateBitmap(int width, int height, Config config) => new() { Width = width, Height = height, Source = $"bitmap {width}x{height}" };

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height) =>
            x == 0 && y == 0 && width == source.Width && height == source.Height ? source : new() { Width = width, Height = height, Source = source.Source };
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Never returns null for undecodable bytes, unlike Android; the bitmap has no pixels and
        /// its width and height stay 0.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => new() { Source = $"bitmap of {length} bytes" };
    }

    public class Shader : Java.Lang.Object
    {
        public enum TileMode { Clamp = 0, Repeat = 1, Mirror = 2 }
    }

    public class BitmapShader(Bitmap bitmap, Shader.TileMode tileX, Shader.TileMode tileY) : Shader;

    public class Canvas(Bitmap bitmap) : Java.Lang.Object
    {
        /// <summary>
        /// Both draw calls do nothing; the bitmap is never changed.
        /// </summary>
        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
    }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
    }

    public class RectF(float left, float top, float right, float bottom) : Java.Lang.Object;

    public class PorterDuff
    {
        public enum Mode { SrcAtop = 9 }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal string Source { get; set; } = "drawable";
        public Rect Bounds { get; } = new();
        public int Alpha { get; private set; } = 255;
        public Color? ColorFilter { get; private set; }
        public void SetAlpha(int alpha) => Alpha = alpha;
        /// <summary>
        /// The mode is ignored; only the color is kept.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = color;
        // Each load here is already a drawable of its own, with no state shared with others.
        public Drawable Mutate() => this;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) => (Color, Source) = (color, color.ToString());
        public Color Color { get; }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) => Source = bitmap.Source;
    }

    public class GradientDrawable : Drawable
    {
        public int Color { get; private set; }
        public float[] CornerRadii { get; private set; }
        public void SetColor(int argb) => (Color, Source) = (argb, ((Graphics.Color)argb).ToString());
        public void SetCornerRadii(float[] radii) => CornerRadii = radii;
    }

    public class LayerDrawable(Drawable[] layers) : Drawable
    {
        /// <summary>
        /// Insets are ignored, unlike Android, where they offset the layer's bounds.
        /// </summary>
        public void SetLayerInset(int index, int l, int t, int r, int b) { }
    }
}

namespace Android.Text
{
    public interface INoCopySpan { }
    public interface IEditable : Java.Lang.ICharSequence { }

    public interface ITextWatcher
    {
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
        void AfterTextChanged(IEditable s);
    }

    public class TextChangedEventArgs(string text, int start, int before, int after) : EventArgs
    {
        public System.Collections.Generic.IEnumerable<char> Text => text;
        public int Start => start;
        public int BeforeCount => before;
        public int AfterCount => after;
    }

    public class TextPaint : Graphics.Paint { }
}

namespace Android.Text.Style
{
    public abstract class ClickableSpan : Java.Lang.Object
    {
        public abstract void OnClick(View widget);
        public virtual void UpdateDrawState(TextPaint ds) { }
    }

    public class TypefaceSpan(string family) : Java.Lang.Object
    {
        public virtual void UpdateDrawState(TextPaint ds) { }
        public virtual void UpdateMeasureState(TextPaint paint) { }
    }
}

namespace Android.Animation
{
    // Nothing is drawn, so an animator has nothing to do.
    public class ObjectAnimator : Java.Lang.Object
    {
        public static ObjectAnimator OfInt(Java.Lang.Object target, string propertyName, params int[] values) => new();
        public ObjectAnimator SetDuration(long duration) => this;
        public void Start() { }
    }
}
