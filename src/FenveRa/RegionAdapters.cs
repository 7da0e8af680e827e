/*
 * Provides a generic two-line row adapter driven by a name function and a detail function, plus
 * two uses of it: regions by name only, and stores with their address. Each time a row is bound,
 * its click handler is replaced, so a recycled row reports only its current item.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// A row per item: its name, a second line when it has one, and a tap that hands the item on.
    /// </summary>
    public class ClickableRowAdapter<T> : TwoLinesWithChevronAdapter<T>
    {
        readonly Action<T> clickAction;
        readonly Func<T, string> name, detail;

        public ClickableRowAdapter(Action<T> clickAction, List<T> items, Func<T, string> name, Func<T, string> detail) : base(Application.Context, items)
        {
            this.clickAction = clickAction;
            this.name = name;
            this.detail = detail;
        }

        public override void BindViewHolder(TwoLinesWithChevronViewHolder holder, T item)
        {
            holder.line1.Text = name(item);
            holder.line2.Text = detail(item);
            // A null or empty second line is hidden, so regions, whose detail is always null, show
            // one line.
            holder.line2.Visibility = string.IsNullOrEmpty(holder.line2.Text) ? ViewStates.Gone : ViewStates.Visible;
            // Removing the handler stored on the holder first stops a recycled row from calling
            // back for every item it has shown; the holder keeps the new handler so it can be
            // removed next time.
            holder.rootView.Click -= holder.rowClick;
            // When clickAction is null, a tap does nothing.
            holder.rootView.Click += holder.rowClick = (s, e) => clickAction?.Invoke(item);
        }
    }

    public class RegionAdapter : ClickableRowAdapter<LocatorRegion>
    {
        public RegionAdapter(Action<LocatorRegion> clickAction, List<LocatorRegion> regions) : base(clickAction, regions, r => r.name, r => null)
        {
        }
    }

    public class RegionStoreAdapter : ClickableRowAdapter<LocatorResult>
    {
        public RegionStoreAdapter(Action<LocatorResult> clickAction, List<LocatorResult> stores) : base(clickAction, stores, s => s.name, s => s.address)
        {
        }
    }
}
