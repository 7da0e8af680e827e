/*
 * Text span that applies a given Typeface object, rather than only a family name, for both drawing
 * and measuring.
 */
using Android.Graphics;
using Android.Text;
using Android.Text.Style;

namespace FenveRa
{
	public class CustomTypefaceSpan : TypefaceSpan
	{
		private readonly Typeface newType;
		public CustomTypefaceSpan(string family, Typeface type) : base(family)
		{
			newType = type;
		}

		public override void UpdateDrawState(TextPaint ds)
		{
			applyCustomTypeFace(ds, newType);
		}

		public override void UpdateMeasureState(TextPaint paint)
		{
			applyCustomTypeFace(paint, newType);
		}

		private static void applyCustomTypeFace(Paint paint, Typeface tf)
		{
			int oldStyle;
			Typeface old = paint.Typeface;
			if (old == null)
				oldStyle = 0;
			else
				oldStyle = (int)old.Style;

			// Styles the old typeface had but the new one lacks are simulated: old bold and italic
			// over a plain typeface sets fake bold and a -0.25 skew.
			int fake = oldStyle & ~(int)tf.Style;
			if ((fake & (int)TypefaceStyle.Bold) != 0)
			{
				paint.FakeBoldText = (true);
			}

			if ((fake & (int)TypefaceStyle.Italic) != 0)
			{
				paint.TextSkewX = -0.25f;
			}

			paint.SetTypeface(tf);
		}
	}
}
