/*
 * Hosts two child list fragments and shows one at a time, while a presenter supplied by a subclass
 * drives the choice. OnCreate gets the presenter, and OnCreateView builds the title, the selection
 * text, the message, a shared progress bar and the two frame containers. OnActivityCreated places
 * the lists in the containers and then starts the presenter. The presenter answers through the
 * view methods: populateRegion and populateStores fill a list and swap which container is visible.
 * A tap on a list item goes straight to the presenter's regionSelected or storeSelected, and
 * subclasses decide what follows once a store is picked.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Picks a region, then a store in it: a title, the choice, a message and a progress bar over
    /// the region list or the store list. Tapping the title goes back to the regions.
    /// </summary>
    public abstract class GbRegionAndStoreFragment : BaseFragment, CommonRegionLocatorPresenter.View
    {
        public const string TAG = "gb_region_and_store";
        public const string ARGS_PA_GROUP_ID = "pa_group_id";

        /// <summary>
        /// The ids are made per instance at construction, so each container can be the target of a
        /// child fragment transaction.
        /// </summary>
        readonly int regionsId = View.GenerateViewId();
        readonly int storesId = View.GenerateViewId();
        CommonRegionLocatorPresenter presenter;
        RegionListFragment regionList;
        StoreListFragment storeList;
        TextView tvTitle;
        TextView tvSelected;
        TextView tvMessage;
        ProgressBar progressBar;
        FrameLayout regionsLayout;
        FrameLayout storesLayout;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The presenter is taken in OnCreate, so the title's click handler and
            // OnActivityCreated both find it set.
            presenter = GetPresenter();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(tvTitle = new TextView(Context));
            tvTitle.Click += (sender, e) => presenter.showRegions();
            layout.AddView(tvSelected = new TextView(Context));
            layout.AddView(tvMessage = new TextView(Context));
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            layout.AddView(regionsLayout = new FrameLayout(Context) { Id = regionsId });
            // The store container starts hidden, so the region list is what shows first.
            layout.AddView(storesLayout = new FrameLayout(Context) { Id = storesId, Visibility = ViewStates.Gone });
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Each list reports a tap straight to the presenter, so this fragment never handles
            // the tapped item itself.
            regionList = RegionListFragment.NewInstance(presenter.regionSelected);
            storeList = StoreListFragment.NewInstance(presenter.storeSelected, false);
            ChildFragmentManager.BeginTransaction().Replace(regionsId, regionList, null).Replace(storesId, storeList, null).Commit();
            // The lists must have their views before the presenter, which may fill them at once.
            ChildFragmentManager.ExecutePendingTransactions();
            // The group id is optional: with no arguments, or no such key, the presenter gets
            // null.
            presenter.init(User.GetCurrentChannelId(), Arguments?.GetString(ARGS_PA_GROUP_ID));
        }

        protected abstract CommonRegionLocatorPresenter GetPresenter();

        public abstract void onStoreSelected(LocatorResult store, LocatorRegion region);

        public void setRegionTitle(string title)
        {
            tvTitle.Text = title;
        }

        public void setStoreTitle(string title)
        {
            tvTitle.Text = title;
        }

        public void setPlaceholderMessage(string message)
        {
            tvMessage.Text = message;
        }

        public void setSelectedRegion(LocatorRegion region)
        {
            tvSelected.Text = region.name;
        }

        public void setSelectedStore(LocatorResult store)
        {
            tvSelected.Text = store.name;
        }

        public void populateRegion(List<LocatorRegion> regions)
        {
            // Hands the list its regions, then swaps visibility so that only the region container
            // shows.
            regionList.Regions = regions;
            regionList.ShowRegionList();
            regionsLayout.Visibility = ViewStates.Visible;
            storesLayout.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// This is virtual so a subclass can change how stores are shown; the base fills the store
        /// list and hides the region container, the mirror of populateRegion.
        /// </summary>
        public virtual void populateStores(List<LocatorResult> stores)
        {
            storeList.Stores = stores;
            storeList.ShowStoreList();
            storesLayout.Visibility = ViewStates.Visible;
            regionsLayout.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Regions and stores share the one progress bar, so either show call makes it visible and
        /// hideProgress hides it for both.
        /// </summary>
        public void showRegionsProgress()
        {
            progressBar.Visibility = ViewStates.Visible;
        }

        public void showStoresProgress()
        {
            progressBar.Visibility = ViewStates.Visible;
        }

        public void hideProgress()
        {
            progressBar.Visibility = ViewStates.Gone;
        }
    }
}
