/*
 * Contract for one RecyclerView row kind: getViewType gives its id, getViewHolder creates a
 * holder, and bind fills it.
 */
namespace FenveRa
{
    /// <summary>
    /// Interface for adapter delegation
    /// </summary>
    public interface IAdapterRowDelegate
    {
        void bind(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder);
        AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder getViewHolder(Android.Views.ViewGroup parent);
        int getViewType();
    }
}
