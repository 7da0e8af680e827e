/*
 * Uses the shared region and store picker unchanged; its store-selection hook does nothing, so
 * only the view is notified.
 */
namespace Utilities
{
    public class StoreFinderRegionLocatorPresenter : CommonRegionLocatorPresenter
    {
        public StoreFinderRegionLocatorPresenter(View view) : base(view)
        {
        }

        public override void onStoreSelected(LocatorResult store, LocatorRegion region)
        {
        }
    }
}
