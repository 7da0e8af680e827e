/*
 * A clickable text span that forwards taps to an assignable delegate and draws its text in white.
 */
using System;
using Android.Graphics;
using Android.Text.Style;
using Android.Views;

namespace FenveRa
{
	public class ActionClickableSpan : ClickableSpan
	{
		public Action<View> Click;
		public override void OnClick(View widget)
		{
			Click?.Invoke(widget);
		}

		public override void UpdateDrawState(Android.Text.TextPaint ds)
		{
			base.UpdateDrawState(ds);
			ds.Color = Color.White;
		}
	}
}
