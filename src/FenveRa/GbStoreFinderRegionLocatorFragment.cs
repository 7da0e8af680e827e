/*
 * Region locator screen for the store finder. It keeps the store list it is given and, when a
 * store is chosen, navigates through the hosting NavigationActivity. Tablets get a store finder
 * page built from the whole list plus the chosen store and region. Other devices get a detail page
 * for just that store.
 */
using Android.OS;
using Android.Views;
using System.Collections.Generic;
using Utilities;
using Android.Runtime;

namespace FenveRa
{
    public class GbStoreFinderRegionLocatorFragment : GbRegionAndStoreFragment
    {
        public new const string TAG = "gb_store_finder_region_locator";

        /// <summary>
        /// Stays null until populateStores runs; onStoreSelected hands it on for tablets.
        /// </summary>
        List<LocatorResult> stores = null;

        public static GbStoreFinderRegionLocatorFragment newInstance(string paGroupId)
        {
            GbStoreFinderRegionLocatorFragment fragment = new GbStoreFinderRegionLocatorFragment();
            Bundle args = new Bundle();
            // The group id travels in the arguments bundle under the base class key.
            args.PutString(GbRegionAndStoreFragment.ARGS_PA_GROUP_ID, paGroupId);

            fragment.Arguments = args;
            return fragment;
        }

        public override void populateStores(List<LocatorResult> stores)
        {
            base.populateStores(stores);

            this.stores = stores;
        }

        public override void onStoreSelected(LocatorResult store, LocatorRegion region)
        {

            NavigationActivity act = this.Activity as NavigationActivity;
            // A selection is ignored when the fragment's activity is not a NavigationActivity.
            if (act != null)
            {
                if (UtilAndroid.isTablet())
                {
                    GBStoreFinderFragment fragment = GBStoreFinderFragment.NewInstance(stores, store, region);
                    act.ReplaceFragment(fragment, "store_finder", SwitchPageAnimationType.LeftToRight);
                }
                else
                {
                    LocatorDetailFragment fragment = LocatorDetailFragment.newInstance(store, LocatorDetailPageType.Region, region); 
                    act.ReplaceFragment(fragment, "locator_detail_fragment", SwitchPageAnimationType.LeftToRight);
                }

            }
        }

		protected override CommonRegionLocatorPresenter GetPresenter()
		{
			return new StoreFinderRegionLocatorPresenter(this);
		}
	}
}
