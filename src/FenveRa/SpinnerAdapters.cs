/*
 * Three BaseAdapter<string> spinner adapters, each building a fresh TextView on every call instead
 * of reusing convertView. SimpleSpinnerAdapter colours every row and lets subclasses restyle
 * through SetupTextView. SpinnerWithHintAdapter hides a trailing hint by reporting one item fewer
 * than it holds. SpinnerAdapter counts every choice, hides a leading hint only in the drop-down,
 * and adds an arrow to the closed view.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Content.Res;

namespace FenveRa
{
    /// <summary>
    /// One text row per item, in the given colour; SetupTextView styles a row.
    /// </summary>
    public class SimpleSpinnerAdapter : BaseAdapter<string>
    {
        readonly Context context;
        readonly string[] items;
        readonly Color textColor;

        public SimpleSpinnerAdapter(Context context, string[] items, Color textColor)
        {
            this.context = context;
            this.items = items;
            this.textColor = textColor;
        }

        public override int Count => items.Length;
        public override string this[int position] => items[position];
        /// <summary>
        /// The id is simply the position, so ids follow the array order.
        /// </summary>
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var textView = new TextView(context);
            SetupTextView(position, textView);
            return textView;
        }

        /// <summary>
        /// Override to restyle a row; calling the base keeps the item text and the colour.
        /// </summary>
        protected virtual void SetupTextView(int position, TextView textView)
        {
            textView.Text = items[position];
            textView.SetTextColor(textColor);
        }
    }

    /// <summary>
    /// The last item is the hint: the spinner may show it, but it is not counted, so the drop-down leaves it out.
    /// </summary>
    public class SpinnerWithHintAdapter : BaseAdapter<string>
    {
        readonly Context context;
        readonly List<string> items;

        public SpinnerWithHintAdapter(Context context, List<string> items)
        {
            this.context = context;
            this.items = items;
        }

        /// <summary>
        /// One less than the list, so the last item is never offered. With ["A", "B", "Pick one"],
        /// Count is 2, so the list must end with the hint.
        /// </summary>
        public override int Count => items.Count - 1;
        /// <summary>
        /// The indexer still reaches the hint at position Count, beyond what the drop-down offers.
        /// </summary>
        public override string this[int position] => items[position];
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return new TextView(context) { Text = items[position] };
        }
    }

    /// <summary>
    /// With a hint, the first choice is the hint and the drop-down hides it; the shown choice has a drop-down arrow unless withArrow is cleared.
    /// </summary>
    public class SpinnerAdapter : BaseAdapter<string>
    {
        /// <summary>
        /// Protected so a subclass can switch the arrow off; it defaults to on.
        /// </summary>
        protected bool withArrow = true;
        readonly List<string> choices;
        readonly Activity activity;
        readonly Color textColor;
        readonly bool hint;

        public SpinnerAdapter(List<string> choices, Activity activity, Color textColor, bool hint)
        {
            this.choices = choices;
            this.activity = activity;
            this.textColor = textColor;
            this.hint = hint;
        }

        /// <summary>
        /// Every choice is counted, including a leading hint, so positions match the choices list.
        /// </summary>
        public override int Count => choices.Count;
        public override string this[int position] => choices[position];
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = Row(position);
            // The arrow goes in the right-hand drawable slot of the closed view only; drop-down
            // rows never get it.
            if (withArrow)
                view.SetCompoundDrawablesWithIntrinsicBounds(null, null, AppCompatResources.GetDrawable(activity, Resource.Drawable.ic_arrow_drop_down), null);
            return view;
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            var view = Row(position);
            // The hint row is still created and only set to Gone, so the positions of the
            // remaining rows stay aligned with choices.
            if (hint && position == 0)
                view.Visibility = ViewStates.Gone;
            return view;
        }

        /// <summary>
        /// Shared by both views so the closed and drop-down rows have the same text and colour.
        /// </summary>
        TextView Row(int position)
        {
            var view = new TextView(activity) { Text = choices[position] };
            view.SetTextColor(textColor);
            return view;
        }
    }
}
