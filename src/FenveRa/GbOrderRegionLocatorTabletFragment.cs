/*
 * Region and store picker whose presenter, built in GetPresenter, is kept in a field so the
 * favorite dialog can call it; choosing a store pops the back stack.
 */
using Android.OS;
using Utilities;

namespace FenveRa
{
    public class GbOrderRegionLocatorTabletFragment : GbRegionAndStoreFragment, OrderRegionLocatorPresenter.IOrderView, CommonRegionLocatorPresenter.View
    {
        public const string TAG = "gb_region_locator_fragment";
        OrderRegionLocatorPresenter presenter;


        /// <summary>
        /// The group id goes into the arguments bundle so it survives fragment recreation.
        /// </summary>
        public static GbOrderRegionLocatorTabletFragment newInstance(string paGroupId)
        {
            GbOrderRegionLocatorTabletFragment result = new GbOrderRegionLocatorTabletFragment();
            Bundle args = new Bundle();
            args.PutString(ARGS_PA_GROUP_ID, paGroupId);
            result.Arguments = args;
            return result;
        }


        /// <summary>
        /// The chosen store and region are ignored here.
        /// </summary>
        public override void onStoreSelected(LocatorResult store, LocatorRegion region)
        {
            FragmentManager.PopBackStack();
        }

        /// <summary>
        /// Needs GetPresenter to have run first; only "Yes" calls the presenter.
        /// </summary>
        public void ShowSaveFavoriteDialog(string title, string message)
        {
            var dialog = new BaseCustomDialogFragment
            {
                Title = title,
                Message = message,
                FirstBtnText = "No",
                SecondBtnText = "Yes",
                SecondBtnListener = presenter.FavoriteSelection
            };
            UtilAndroid.ShowSupportDialog(Activity, dialog, false);
        }

        /// <summary>
        /// Each call replaces the field, so the dialog uses the newest presenter.
        /// </summary>
        protected override CommonRegionLocatorPresenter GetPresenter()
        {
            presenter = new OrderRegionLocatorPresenter(this, PreferencesHelperAndroid.getInstance());
            return presenter;
        }

    }
}
