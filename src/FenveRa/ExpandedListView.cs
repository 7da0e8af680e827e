/*
 * List view that measures itself to the full height of its rows rather than a bounded height, and
 * uses a fixed 150 dp height when it has no items.
 */
using Android.Widget;
using Android.Content;
using Android.Util;
using Android.Views;
using DecoupledUtilities;

namespace FenveRa
{
  public class ExpandedListView : ListView
  {
    public ExpandedListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
    {
      // A MeasureSpec keeps its mode in the top two bits, so shifting by 2 gives the largest size
      // that fits; AtMost then lets the list measure all of its rows.
      heightMeasureSpec = View.MeasureSpec.MakeMeasureSpec(int.MaxValue >> 2, MeasureSpecMode.AtMost);

      base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

      var widthSize = View.MeasureSpec.GetSize(widthMeasureSpec);
      // Count is the number of adapter items; a list with no items is still given a 150 dp area.
      var heightSize = Count == 0 ? UtilAndroid.dpToPx(150f) : MeasuredHeight;

      SetMeasuredDimension(widthSize, heightSize);
    }
  }
}
