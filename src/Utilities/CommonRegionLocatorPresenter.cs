/*
 * Drives a two-step picker in which the user chooses a region and then a store within it. init
 * shows cached stores, else cached regions, else fetches the region list. regionSelected fetches
 * that region's stores, and storeSelected hands the chosen store and the last selected region to
 * the subclass hook and then to the view. The regions, stores and currentRegion fields persist
 * between calls, so calling init again redisplays the latest list without another request.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace Utilities
{
    public abstract class CommonRegionLocatorPresenter : BasePresenter
    {
        protected View view;
        /// <summary>
        /// Cached lists, written only by showRegionsSelect and showStoreSelect, so each displayed
        /// list is also the one kept for redisplay.
        /// </summary>
        List<LocatorRegion> regions;
        List<LocatorResult> stores;
        LocatorRegion currentRegion;

        public CommonRegionLocatorPresenter(View view)
        {
            this.view = view;
        }

        public void init(string channelId, string paGroupId)
        {
            view.showRegionsProgress();
            // Stores win over regions: once a region has been chosen, calling init again returns
            // straight to its store list and its progress indicator is hidden at once.
            if (stores != null)
            {
                showStoreSelect(stores);
                view.hideProgress();
            }
            else if (this.regions != null)
            {
                showRegionsSelect(this.regions);
                view.hideProgress();
            }
            else
            {
                // A failed fetch hides the regions progress indicator; the error bus shows the failure.
                RxUtil.applySchedulers(TalvevoApi.getTalvevoStoresObs(channelId, paGroupId))
                    .Subscribe((List<LocatorRegion> regions) =>
                    {
                        view.setPlaceholderMessage("Please select your region");
                        showRegionsSelect(regions);
                        view.hideProgress();
                    }, error => view.hideProgress());
            }
        }

        public void showRegions()
        {
            if (regions != null)
            {
                showRegionsSelect(regions);
            }
        }

        public void showStores()
        {
            if (stores != null)
            {
                showStoreSelect(stores);
            }
        }

        /// <summary>
        /// Stores the list before populating the view; showRegions and showStores rely on this
        /// cache and do nothing while it is null.
        /// </summary>
        void showRegionsSelect(List<LocatorRegion> rg)
        {
            this.regions = rg;
            view.populateRegion(regions);
            view.setRegionTitle("Select a Region");
        }

        void showStoreSelect(List<LocatorResult> st)
        {
            this.stores = st;
            view.populateStores(stores);
            view.setStoreTitle("Select a Store");
        }

        public void regionSelected(LocatorRegion region)
        {
            // Recorded before the request so storeSelected can pair a store with its region; it
            // stays null if storeSelected runs before any region is chosen.
            currentRegion = region;
            view.showStoresProgress();
            RxUtil.applySchedulers(LocatorApi.GetLocationsFromRegion(region.id))
                .Subscribe((List<LocatorResult> stores) =>
                {
                    view.setSelectedRegion(region);
                    // With zero stores the placeholder says the region has none, and the empty
                    // list still replaces the cached stores.
                    view.setPlaceholderMessage(stores.Count == 0 ? "Sorry, there are presently no stores in this region." : "Please select a store");
                    showStoreSelect(stores);
                    view.hideProgress();
                }, error => view.hideProgress());
        }

        public void storeSelected(LocatorResult store)
        {
            onStoreSelected(store, currentRegion);
            view.onStoreSelected(store, currentRegion);
        }

        public abstract void onStoreSelected(LocatorResult store, LocatorRegion region);

        public interface View
        {
            void setRegionTitle(string title);
            void setStoreTitle(string title);
            void setPlaceholderMessage(string message);
            void setSelectedStore(LocatorResult store);
            void setSelectedRegion(LocatorRegion region);
            void populateRegion(List<LocatorRegion> regions);
            void populateStores(List<LocatorResult> stores);
            void showRegionsProgress();
            void showStoresProgress();
            void hideProgress();
            void onStoreSelected(LocatorResult store, LocatorRegion region);
        }
    }
}
