/*
 * Adds order handling to the region and store picker: the chosen store becomes the order location
 * and is sent through TalvevoApi.SaveFavouriteStore.
 */
using System;

namespace Utilities
{
    public class OrderRegionLocatorPresenter : CommonRegionLocatorPresenter
    {
        private readonly IPreferenceHelper prefHelper;
        readonly IOrderView orderView;

        public OrderRegionLocatorPresenter(IOrderView view, IPreferenceHelper prefHelper) : base(view)
        {
            this.prefHelper = prefHelper;
            this.orderView = view;
        }

        public async override void onStoreSelected(LocatorResult store, LocatorRegion region)
        {
            RxUtil.applySchedulers(TalvevoApi.SaveFavouriteStore(store.id, User.GetCurrentChannelId()))
                .Subscribe();
            // The location is stored in GbOrderStateSingleton, where FavoriteSelection reads it
            // back, so FavoriteSelection must run after a store has been selected.
            GbOrderStateSingleton.Instance.setLocation((store, region));
            (LocatorResult, LocatorRegion) fav = prefHelper.getFavouriteStore();
            // The dialog appears only when no local favourite exists, that is when either half of
            // the saved pair is null.
            if (fav.Item2 == null || fav.Item1 == null)
            {
                orderView.ShowSaveFavoriteDialog("Default Location", "Would you like to save this location as your default for future orders?");
            }
        }

        public void FavoriteSelection()
        {
            var location = GbOrderStateSingleton.Instance.getLocation();
            prefHelper.setFavouriteStore(location.Item1, location.Item2);
            RxUtil.applySchedulers(TalvevoApi.SaveFavouriteStore(location.Item1.id, User.GetCurrentChannelId()))
                .Subscribe();
        }
        
        public interface IOrderView : View
        {
            void ShowSaveFavoriteDialog(string title, string message);
        }
    }
}
