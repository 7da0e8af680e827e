/*
 * Supplies the loading row for a delegate-based RecyclerView adapter: a bare ProgressBar in a
 * ViewHolder, tagged with the progress view type so the adapter can tell it apart from the other
 * rows.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace FenveRa
{
    /// <summary>
    /// The loading row at the end of a RecyclerDelegateAdapter's list.
    /// </summary>
    public class ProgressRowDelegate : IAdapterRowDelegate
    {
        /// <summary>
        /// Nothing to bind, because the spinner carries no data.
        /// </summary>
        public void bind(RecyclerView.ViewHolder holder)
        {
        }

        public RecyclerView.ViewHolder getViewHolder(ViewGroup parent)
        {
            return new ProgressViewHolder(new ProgressBar(parent.Context));
        }

        public int getViewType()
        {
            return ViewTypeConst.PROGRESS_ROW_ID;
        }

        class ProgressViewHolder : RecyclerView.ViewHolder
        {
            public ProgressViewHolder(View view) : base(view)
            {
            }
        }
    }
}
