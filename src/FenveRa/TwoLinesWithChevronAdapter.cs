using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace FenveRa
{
    /// <summary>
    /// A list of rows with a title, an optional second line and an optional chevron; subclasses fill each row.
    /// </summary>
    public abstract class TwoLinesWithChevronAdapter<T> : RecyclerView.Adapter
    {
        readonly Context context;
        readonly List<T> items;

        protected TwoLinesWithChevronAdapter(Context context, List<T> items)
        {
            this.context = context;
            this.items = items;
        }

        public override int ItemCount => items.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new TwoLinesWithChevronViewHolder(context);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            BindViewHolder((TwoLinesWithChevronViewHolder)holder, items[position]);
        }

        public abstract void BindViewHolder(TwoLinesWithChevronViewHolder holder, T item);
    }

    /// <summary>
    /// The second line and the chevron start hidden.
    /// </summary>
    public class TwoLinesWithChevronViewHolder : RecyclerView.ViewHolder
    {
        public readonly LinearLayout rootView;
        public readonly TextView line1;
        public readonly TextView line2;
        public readonly ImageView chevron;
        // The row's click handler from its latest bind, for a rebind to take off before adding its own.
        public System.EventHandler rowClick;

        public TwoLinesWithChevronViewHolder(Context context) : base(new LinearLayout(context) { Orientation = Orientation.Horizontal })
        {
            rootView = (LinearLayout)ItemView;
            var lines = new LinearLayout(context);
            lines.AddView(line1 = new TextView(context));
            lines.AddView(line2 = new TextView(context) { Visibility = ViewStates.Gone });
            chevron = new ImageView(context) { Visibility = ViewStates.Gone };
            chevron.SetImageResource(Resource.Drawable.ic_chevron_right);
            rootView.AddView(lines);
            rootView.AddView(chevron);
        }
    }
}
