/*
 * Animation that changes a view's layout height linearly from one value to another.
 */
using Android.Graphics;
using Android.Views;
using Android.Views.Animations;

namespace FenveRa
{
	public class SlideAnimation : Animation
	{
		private int fromHeight;
		private int toHeight;
		View view;

		public SlideAnimation(View view, int fromHeight, int toHeight)
		{
			this.view = view;
			this.fromHeight = fromHeight;
			this.toHeight = toHeight;
		}

		protected override void ApplyTransformation(float interpolatedTime, Transformation t)
		{
			if (view.Height != toHeight)
			{
				// Height is interpolated, so going from 0 to 200 at interpolated time 0.25 gives
				// 50. Once the view already measures toHeight, updates stop.
				view.LayoutParameters.Height = (int)(this.fromHeight + (this.toHeight - this.fromHeight) * interpolatedTime);
				view.RequestLayout();
			}
		}

		public override void Initialize(int width, int height, int parentWidth, int parentHeight)
		{
			base.Initialize(width, height, parentWidth, parentHeight);
		}

		public override bool WillChangeBounds()
		{
			return true;
		}
	}
}
