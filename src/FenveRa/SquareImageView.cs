/*
 * Forces the image view square: after the normal measurement both sides are set to the smaller
 * measured side, so a 300 by 200 result becomes 200 by 200.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Graphics;

namespace FenveRa
{
    public class SquareImageView : ImageView 
    {
        public SquareImageView(Context context) : base(context)
        {
        }

        public SquareImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SquareImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            int size = Math.Min(MeasuredWidth, MeasuredHeight);
            SetMeasuredDimension(size, size);
        }
    }
}
