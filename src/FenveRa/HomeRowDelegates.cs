/*
 * Gives the home screen's recycler adapter its row types. A shared base draws a heading and one
 * button per entry, and each subclass only names its view type. Carousel rows turn carousel items
 * into buttons whose taps go to a CarouselItemClickListener; the other rows take ready-made pairs
 * of a label and a listener.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace FenveRa
{
    /// <summary>
    /// A row of a home screen: a heading over one button per entry, in a plain column.
    /// </summary>
    public abstract class ButtonRowDelegate : IAdapterRowDelegate
    {
        readonly string header;
        readonly List<(string, View.IOnClickListener)> items;

        protected ButtonRowDelegate(string header, IEnumerable<(string, View.IOnClickListener)> items)
        {
            this.header = header;
            // The items are copied to a list once, so a lazy query, such as the one
            // CarouselRowDelegate passes, builds its listeners a single time rather than on every
            // bind.
            this.items = items.ToList();
        }

        public abstract int getViewType();

        public RecyclerView.ViewHolder getViewHolder(ViewGroup parent)
        {
            // The holder starts as an empty column, and bind fills it.
            return new RowHolder(new LinearLayout(parent.Context));
        }

        public void bind(RecyclerView.ViewHolder holder)
        {
            var row = (LinearLayout)holder.ItemView;
            // Holders are reused between rows, so the old heading and buttons are removed before
            // this row's are added; otherwise a recycled row would show both sets.
            row.RemoveAllViews();
            row.AddView(new TextView(row.Context) { Text = header });
            foreach (var (label, listener) in items)
            {
                var button = new Button(row.Context) { Text = label };
                button.SetOnClickListener(listener);
                row.AddView(button);
            }
        }

        class RowHolder : RecyclerView.ViewHolder
        {
            public RowHolder(View view) : base(view)
            {
            }
        }
    }

    public class CarouselRowDelegate : ButtonRowDelegate
    {
        public CarouselRowDelegate(string header, string type, IEnumerable<CarouselItem> items, ContentDetailNavigator navigator, Channel channel)
            : base(header, items.Select(i => (i.title, (View.IOnClickListener)new CarouselItemClickListener(navigator, type, channel, i.seasonId, i.title))))
        {
        }

        public override int getViewType() => ViewTypeConst.CAROUSEL_ROW_ID;
    }

    public class EventRowDelegate : ButtonRowDelegate
    {
        public EventRowDelegate(string header, IEnumerable<(string, View.IOnClickListener)> items) : base(header, items)
        {
        }

        public override int getViewType() => ViewTypeConst.EVENT_ROW_ID;
    }

    public class MediaRowDelegate : ButtonRowDelegate
    {
        public MediaRowDelegate(string header, IEnumerable<(string, View.IOnClickListener)> items) : base(header, items)
        {
        }

        public override int getViewType() => ViewTypeConst.MEDIA_ROW_ID;
    }

    public class EventAndMediaRowDelegate : ButtonRowDelegate
    {
        public EventAndMediaRowDelegate(string header, IEnumerable<(string, View.IOnClickListener)> items) : base(header, items)
        {
        }

        public override int getViewType() => ViewTypeConst.EVENT_AND_MEDIA_ROW_DELEGATE;
    }
}
