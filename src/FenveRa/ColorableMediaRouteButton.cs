/*
 * Media route button whose cast indicator can be recoloured. It keeps a reference to each drawable
 * handed to SetRemoteIndicatorDrawable, and setIndicatorColor applies a colour filter to that
 * stored drawable.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.MediaRouter.App;
using AndroidX.MediaRouter.Media;
using Java.Lang;

namespace FenveRa
{
  public class ColorableMediaRouteButton : MediaRouteButton
  {
    Drawable remoteIndicatorDrawable;

    public ColorableMediaRouteButton(IntPtr a, JniHandleOwnership b) : base(a, b)
    {
    }

    public ColorableMediaRouteButton(Context context, IAttributeSet attrs) : base(context, attrs)
    {
    }

    public ColorableMediaRouteButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
    {
    }

    public void setIndicatorColor(Color color)
    {
      // If no indicator drawable has been set yet, the colour call is ignored and is not applied
      // later.
      if (remoteIndicatorDrawable != null)
      {
        // SrcAtop draws the colour only where the icon already has pixels, so transparent areas
        // stay transparent.
        remoteIndicatorDrawable.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
      }
    }

    public override void SetRemoteIndicatorDrawable(Drawable d)
    {
      base.SetRemoteIndicatorDrawable(d);
      remoteIndicatorDrawable = d;
    }
  }
}
