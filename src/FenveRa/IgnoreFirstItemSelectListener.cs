/*
 * Item-selected listener that skips the first selection event and forwards the position of every
 * later one to the callback.
 */
using System;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    public class IgnoreFirstItemSelectListener : Java.Lang.Object, AdapterView.IOnItemSelectedListener
    {
        bool firstSelectConsumed = false;
        Action<int> action = null;

        public IgnoreFirstItemSelectListener(Action<int> action)
        {
            this.action = action;
        }

        public void OnItemSelected(AdapterView parent, View view, int position, long id)
        {
            // The first call only sets the flag; a later selection of position 3 then invokes
            // action(3).
            if(firstSelectConsumed)
            {
                action?.Invoke(position);
            }
            else
            {
                firstSelectConsumed = true;
            }
        }

        public void OnNothingSelected(AdapterView parent)
        {
        }
    }
}
