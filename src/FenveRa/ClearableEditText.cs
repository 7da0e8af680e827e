/*
 * Edit text with a clear button drawn as its right compound drawable. The button is shown by
 * setting the drawable's alpha to 255 when the field has text and is visible, and 0 otherwise.
 * Text and focus changes recompute the alpha. A touch release inside the drawable's width at the
 * right edge empties the text while the field has focus.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using AndroidX.Core.Content.Resources;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using AndroidX.Core.Graphics.Drawable;
using DecoupledUtilities;
using Utilities;


namespace FenveRa
{
  public class ClearableEditText : EditText, View.IOnTouchListener
  {
    Drawable drawableClear;

    public ClearableEditText(Context context) : base(context)
    {
      init();
    }

    public ClearableEditText(Context context, IAttributeSet attrs) : base(context, attrs)
    {
      init();
    }

    public ClearableEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
      init();
    }

    public ClearableEditText(Context context, IAttributeSet attrs, int defStyle, int defStyleRes) : base(context, attrs, defStyle, defStyleRes)
    {
      init();
    }

    /// <summary>
    /// This constructor skips init, so drawableClear stays null and the other members run without a
    /// clear button.
    /// </summary>
    public ClearableEditText(IntPtr intPtr, Android.Runtime.JniHandleOwnership handle) : base(intPtr, handle)
    {
    }

    /// <summary>
    /// The tint applies only to the drawable held now, so a later initWhite replaces a tinted
    /// drawable with an untinted one.
    /// </summary>
    public void SetClearButtonColor(Color color)
    {
      DrawableCompat.SetTint(drawableClear, (int)color);
    }

    /// <summary>
    /// The clear drawable is passed again as the right drawable, because this call replaces all
    /// four compound drawables.
    /// </summary>
    public void SetLeftDrawable(Drawable drawable)
    {
      SetCompoundDrawablesWithIntrinsicBounds(drawable, null, drawableClear, null);
    }

    private void init()
    {
      this.SetBgWhite();
      this.SetTypeface(ConstAndroid.Light, TypefaceStyle.Normal);
      this.SetTextColor(Color.Black);
      SetOnTouchListener(this);
      // Mutate gives this view its own copy of the drawable, so alpha and tint changes here do not
      // affect other users of the same resource.
      drawableClear = ResourcesCompat.GetDrawable(Resources, Resource.Drawable.ic_clear_search, null).Mutate();
      SetCompoundDrawablesWithIntrinsicBounds(null, null, drawableClear, null);
      var padding = UtilAndroid.dpToPx(8f);
      SetPadding(padding, padding, padding, padding);
      SetClearImage(false);
    }

    public void initWhite()
    {
      drawableClear = ResourcesCompat.GetDrawable(Resources, Resource.Drawable.ic_clear_search_white, null).Mutate();
      // This sets no left drawable, so a drawable set earlier with SetLeftDrawable is removed.
      SetCompoundDrawablesWithIntrinsicBounds(null, null, drawableClear, null);
    }

    protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
    {
      base.OnTextChanged(text, start, lengthBefore, lengthAfter);
      // Passing true makes the button appear whenever the field holds text, whatever its focus.
      SetClearImage(true);
    }

    protected override void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect)
    {
      base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);
      SetClearImage(gainFocus);
    }

    public bool OnTouch(View v, MotionEvent e)
    {
      if (HasFocus && e.Action == MotionEventActions.Up)
      {
        // Index 2 is the right-hand drawable, where init and SetLeftDrawable put the clear button.
        var drawable = GetCompoundDrawables()[2];
        var x = e.GetX();

        // For a 500 px wide field and a 48 px drawable, a release at x from 452 to 500 clears the
        // text.
        if (x >= (Width - drawable.Bounds.Width()) && x <= Width)
        {
          Text = "";
          // Returning true consumes the release, so the field does not also handle it as a normal
          // tap.
          return true;
        }
      }

      return false;
    }

    // clear button only shows when edittext is in focus and contains text
    private void SetClearImage(bool visible)
    {
      var alpha = !string.IsNullOrEmpty(Text) && visible ? 255 : 0;
      drawableClear?.SetAlpha(alpha);
    }
  }
}
