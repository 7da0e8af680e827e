/*
 * Builds a search screen in code: a query box, a Search button, a hidden progress bar, a hidden
 * message line and a frame that holds a child store list. Pressing Search passes the typed text
 * and the current channel id to the presenter. The presenter calls back through the IView methods
 * to show progress, a result list or an empty-results message. The child list is attached in
 * OnActivityCreated, after OnCreateView has made the frame it fills. Tapping a store in that list
 * replaces this page with the store's detail page.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The locator: searches the channel's branches by text and opens a found branch.
    /// </summary>
    public class LocatorFragment : BaseFragment, LocatorPresenter.IView
    {
        /// <summary>
        /// Generated once per instance. The same id is given to the frame in OnCreateView and used
        /// by the child fragment transaction in OnActivityCreated, which finds its container
        /// through it.
        /// </summary>
        readonly int listId = View.GenerateViewId();
        LocatorPresenter presenter;
        StoreListFragment storeList;
        EditText etQuery;
        ProgressBar progressBar;
        TextView tvMessage;
        FrameLayout listLayout;

        public static LocatorFragment newInstance()
        {
            return new LocatorFragment();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Created in OnCreate, which runs before OnCreateView, so the Search button's handler
            // has a presenter to call.
            presenter = new LocatorPresenter(this);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(etQuery = new EditText(Context) { Hint = "Search by name, suburb or keyword" });
            var btnSearch = new Button(Context) { Text = "Search" };
            // The query is read when the button is clicked, not when the layout is built, so each
            // search uses whatever is typed at that moment.
            btnSearch.Click += (s, e) => presenter.fetchSearchResults(etQuery.Text, User.GetCurrentChannelId());
            layout.AddView(btnSearch);
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            layout.AddView(tvMessage = new TextView(Context) { Visibility = ViewStates.Gone });
            layout.AddView(listLayout = new FrameLayout(Context) { Id = listId });
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The store list gets a callback that swaps the whole page for the tapped store's
            // detail page, shown in Normal mode under the locator_detail_fragment tag.
            storeList = StoreListFragment.NewInstance(store => ((NavigationActivity)Activity).replaceFragment(
                LocatorDetailFragment.newInstance(store, LocatorDetailPageType.Normal, null), "locator_detail_fragment"), false);
            // Replace puts a single list into the frame and removes whatever fragment the frame
            // held before.
            ChildFragmentManager.BeginTransaction().Replace(listId, storeList, null).Commit();
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.LocatorSearch;
        }

        public void showStoreSearchResults(List<LocatorResult> results)
        {
            // Results and the empty message share the same space: showing one hides the other, so
            // an earlier "no results" text disappears on a successful search.
            tvMessage.Visibility = ViewStates.Gone;
            listLayout.Visibility = ViewStates.Visible;
            // Stores is set before ShowStoreList so that the list draws the new results.
            storeList.Stores = results;
            storeList.ShowStoreList();
        }

        public void showEmptySearchResultsMessage()
        {
            listLayout.Visibility = ViewStates.Gone;
            tvMessage.Text = "No results were found for your search.";
            tvMessage.Visibility = ViewStates.Visible;
        }

        public void showProgress()
        {
            progressBar.Visibility = ViewStates.Visible;
        }

        public void hideProgress()
        {
            progressBar.Visibility = ViewStates.Gone;
        }
    }
}
