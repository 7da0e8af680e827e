/*
 * Makes a spinner report every selection made through SetSelection, including one that picks the
 * already-selected position. Both SetSelection overloads record whether the position is unchanged,
 * let the base spinner apply it, and then call the item-selected listener themselves when it was a
 * reselection.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace FenveRa
{
    public class ReselectSpinner : Spinner
    {
        public ReselectSpinner(Context context) : base(context)
        { }

        public ReselectSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        { }

        public ReselectSpinner(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        { }

        public override void SetSelection(int position)
        {
            // Compared before the base call, because afterwards SelectedItemPosition equals
            // position and a reselection could no longer be told apart.
            var reselected = position == SelectedItemPosition;
            base.SetSelection(position);
            if (reselected)
            {
                // The base spinner only notifies on a change, so a reselection is reported here
                // with the current view and id; without a listener nothing happens.
                OnItemSelectedListener?.OnItemSelected(this, SelectedView, position, SelectedItemId);
            }
        }

        public override void SetSelection(int position, bool animate)
        {
            var reselected = position == SelectedItemPosition;
            base.SetSelection(position, animate);
            if (reselected)
            {
                OnItemSelectedListener?.OnItemSelected(this, SelectedView, position, SelectedItemId);
            }
        }
    }
}
