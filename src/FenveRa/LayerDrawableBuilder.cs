/*
 * Builds a bordered, rounded rectangle as a two-layer LayerDrawable. The outer shape is filled
 * with the border colour, and the inner shape is filled with the background colour and inset by
 * the border widths, so the outer colour shows only as a border. Setters return the builder for
 * chaining and can be called in any order. Each build call makes new drawables from the current
 * values.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Microsoft.Identity.Client;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Linq;
using Android.OS;
using FenveRa;
using Utilities;

namespace FenveRa
{
	public class LayerDrawableBuilder
	{
		/// <summary>
		/// Border widths are applied as inner-layer insets in pixels; a zero on a side leaves no
		/// border there.
		/// </summary>
		private int leftBorder;
		private int topBorder;
		private int rightBorder;
		private int bottomBorder;
		/// <summary>
		/// Until set, both colours are the default Color, whose ARGB value is zero, which is fully
		/// transparent.
		/// </summary>
		private Android.Graphics.Color borderColor;
		private Android.Graphics.Color bgColor;
		private float[] topLeftRadius;
		private float[] topRightRadius;
		private float[] bottomLeftRadius;
		private float[] bottomRightRadius;

		public LayerDrawableBuilder()
		{
			leftBorder = 0;
			topBorder = 0;
			rightBorder = 0;
			bottomBorder = 0;
			// Each corner holds an x and y radius; the zero pairs give square corners until a
			// radius is set.
			topLeftRadius = new float[2];
			topRightRadius = new float[2];
			bottomLeftRadius = new float[2];
			bottomRightRadius = new float[2];
		}

		public LayerDrawableBuilder setBorderSize(int left, int top, int right, int bottom)
		{
			leftBorder = left;
			topBorder = top;
			rightBorder = right;
			bottomBorder = bottom;
			return this;
		}

		public LayerDrawableBuilder setLeftBorder(int left)
		{
			leftBorder = left;
			return this;
		}

		public LayerDrawableBuilder setTopBorder(int top)
		{
			topBorder = top;
			return this;
		}

		public LayerDrawableBuilder setRightBorder(int right)
		{
			rightBorder = right;
			return this;
		}

		public LayerDrawableBuilder setBottomBorder(int bottom)
		{
			bottomBorder = bottom;
			return this;
		}

		/// <summary>
		/// The same radius is used on both axes, giving circular rather than elliptical corners.
		/// </summary>
		public LayerDrawableBuilder setAllCornerRadii(float radius)
		{
			topLeftRadius = new[] { radius, radius };
			topRightRadius = new[] { radius, radius };
			bottomLeftRadius = new[] { radius, radius };
			bottomRightRadius = new[] { radius, radius };
			return this;
		}

		public LayerDrawableBuilder setTopLeftRadius(float radius)
		{
			topLeftRadius = new float[] { radius, radius };
			return this;
		}

		public LayerDrawableBuilder setTopRightRadius(float radius)
		{
			topRightRadius = new float[] { radius, radius };
			return this;
		}

		public LayerDrawableBuilder setBottomLeftRadius(float radius)
		{
			bottomLeftRadius = new float[] { radius, radius };
			return this;
		}

		public LayerDrawableBuilder setBottomRightRadius(float radius)
		{
			bottomRightRadius = new float[] { radius, radius };
			return this;
		}

		public LayerDrawableBuilder setBorderColor(Android.Graphics.Color color)
		{
			borderColor = color;
			return this;
		}

		public LayerDrawableBuilder setBackgroundColor(Android.Graphics.Color color)
		{
			bgColor = color;
			return this;
		}

		public LayerDrawable build()
		{
			GradientDrawable outerRectangle = new GradientDrawable();
			GradientDrawable innerRectangle = new GradientDrawable();

			outerRectangle.SetColor((int)borderColor);

			// The order top-left, top-right, bottom-right, bottom-left matches what SetCornerRadii
			// expects; setTopLeftRadius(6) alone gives {6,6,0,0,0,0,0,0}.
			var lst = new List<float>();
			lst.AddRange(topLeftRadius);
			lst.AddRange(topRightRadius);
			lst.AddRange(bottomRightRadius);
			lst.AddRange(bottomLeftRadius);

			innerRectangle.SetColor((int)bgColor);
			innerRectangle.SetCornerRadii(lst.ToArray());
			// Both layers share the radii, so the border follows the same rounded outline as the
			// background.
			outerRectangle.SetCornerRadii(lst.ToArray());

			LayerDrawable drawable = new LayerDrawable(new Drawable[] { outerRectangle, innerRectangle });
			// Index 1 is the inner rectangle, taken from the array order above;
			// setBorderSize(2,2,2,2) leaves a 2 px ring of border colour around the background.
			drawable.SetLayerInset(1, leftBorder, topBorder, rightBorder, bottomBorder);

			return drawable;
		}
	}
}
