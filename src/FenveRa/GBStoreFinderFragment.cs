/*
 * Lays out two side-by-side panes, each an empty frame with a generated view id, and fills them as
 * child fragments once the activity exists: a store list on the left and the chosen store's detail
 * on the right. The list gets showStore as its callback, so a tap swaps only the detail pane. The
 * stores, store and region come only from the field assignments in NewInstance, not from
 * Arguments.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The tablet store finder: the region's stores beside the chosen store's detail; tapping a store shows it.
    /// </summary>
    public class GBStoreFinderFragment : BaseFragment
    {
        /// <summary>
        /// The ids are generated once per fragment object, so the child transactions in
        /// OnActivityCreated and showStore can target these two frames.
        /// </summary>
        readonly int listId = View.GenerateViewId();
        readonly int detailId = View.GenerateViewId();
        List<LocatorResult> stores;
        LocatorResult store;
        LocatorRegion region;

        public static GBStoreFinderFragment NewInstance(List<LocatorResult> stores, LocatorResult store, LocatorRegion region)
        {
            return new GBStoreFinderFragment { stores = stores, store = store, region = region };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
            layout.AddView(new FrameLayout(Context) { Id = listId });
            layout.AddView(new FrameLayout(Context) { Id = detailId });
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            var storeList = StoreListFragment.NewInstance(showStore);
            storeList.Stores = stores;
            ChildFragmentManager.BeginTransaction().Replace(listId, storeList, null).Commit();
            // Shows the initial store at once, so the detail pane starts filled.
            showStore(store);
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.RegionLocator;
        }

        void showStore(LocatorResult selected)
        {
            ChildFragmentManager.BeginTransaction().Replace(detailId, LocatorDetailFragment.newInstance(selected, LocatorDetailPageType.Region, region), null).Commit();
        }
    }
}
