/*
 * Turns a list of TextViews into a row of segments where one is drawn as selected and the rest as
 * unselected. The constructor gives every view an equal layout weight and selects the first view;
 * after that, setButtonSelected rebuilds every segment's background, text colour and padding. Only
 * the first and last segments get rounded corners.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
  public class AndroidSegmentedControl
  {
    /// <summary>
    /// Each view gets this divided by the view count, so three views get weight 1 each and four get
    /// 0.75 each.
    /// </summary>
    private const float BUTTON_LIST_WEIGHTSUM = 3f;

    private readonly List<TextView> views;
    private readonly Color selectedColor;
    private readonly Color unselectedColor;
    private readonly float radiusInPx;

    public AndroidSegmentedControl(List<TextView> views, Color selectedColor, Color unselectedColor, float radiusInPx)
    {
      this.views = views;
      this.selectedColor = selectedColor;
      this.unselectedColor = unselectedColor;
      this.radiusInPx = radiusInPx;

      for (int i = 0; i < views.Count; i++)
      {
        LinearLayout.LayoutParams buttonLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, BUTTON_LIST_WEIGHTSUM / views.Count);
        views[i].LayoutParameters = buttonLayoutParams;
      }

      // The list must hold at least one view, since the first view is selected here by index.
      setButtonSelected(views[0]);
    }

    public void setButtonSelected(TextView view)
    {
      // A view that is not in the list gives -1, which matches no index, so every segment is drawn
      // unselected.
      int index = views.IndexOf(view);

      for (int i = 0; i < views.Count; i++)
      {
        LayerDrawableBuilder builder = new LayerDrawableBuilder();
        //The selected
        if (i == index)
        {
          // The selected segment is filled with selectedColor and uses unselectedColor for its
          // text, which inverts the colours of the other segments.
          builder.setBorderSize(2, 2, 2, 2).setBorderColor(selectedColor).setBackgroundColor(selectedColor);
          views[i].SetTextColor(unselectedColor);
        }
        else
        {
          // Unselected segments pass 0 as the third border size; the last segment gets a border of
          // 2 back through setRightBorder below.
          builder.setBorderSize(2, 2, 0, 2).setBorderColor(selectedColor).setBackgroundColor(unselectedColor);
          views[i].SetTextColor(selectedColor);

        }

        //The beginning
        if (i == 0)
        {
          builder.setTopLeftRadius(radiusInPx).setBottomLeftRadius(radiusInPx);
        }

        // With a single view, both this branch and the i == 0 branch run, so that view is rounded
        // on all four corners.
        if (i == views.Count - 1)
        {
          builder.setTopRightRadius(radiusInPx).setBottomRightRadius(radiusInPx).setRightBorder(2);
        }

        views[i].Background = builder.build();

        // The corner radius is cast to int and reused as padding on all sides, so text stays clear
        // of the rounded corners.
        var padding = (int)radiusInPx;
        views[i].SetPadding(padding, padding, padding, padding);
      }
    }

  }
}
