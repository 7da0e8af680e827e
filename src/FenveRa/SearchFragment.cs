/*
 * Builds a search page in code and serves as the view for a SearchPresenter. In OnActivityCreated,
 * a SearchBuffer set up with Constants.SEARCH_THRESHOLD watches the text field. It passes each
 * keyword to presenter.search together with the navigation delegate's functions and config and the
 * current channel. The buffer is disposed with the view. The presenter drives the progress bar and
 * calls showResults or showEmptyResultsMessage, both of which clear earlier output first.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Search: typing (or the keyboard's search key) searches the channel's titles once the keyword is long enough;
    /// the results are grouped by channel, and a tap opens the title in its channel.
    /// </summary>
    public class SearchFragment : BaseNavFragment, SearchPresenter.IView
    {
        SearchPresenter presenter;
        EditText etSearch;
        ProgressBar progressBar;
        LinearLayout results;
        /// <summary>
        /// Disposing it stops the buffer. It is assigned in OnActivityCreated, so it is still null
        /// if the view goes before then.
        /// </summary>
        IDisposable searching;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var scroll = new ScrollView(Context);
            var page = new LinearLayout(Context);
            scroll.AddView(page);
            page.AddView(etSearch = new EditText(Context) { Hint = "Search" });
            page.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            page.AddView(results = new LinearLayout(Context));
            return scroll;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            presenter = new SearchPresenter(this, AnalyticsAndroid.getInstance(), new ContentDetailNavigator(this, AnalyticsAndroid.getInstance()));
            var navDelegate = NavDelegate.getInstance();
            searching = new SearchBuffer(Activity, etSearch, keyword => presenter.search(keyword, navDelegate.functions, navDelegate.config, User.GetCurrentChannelId()))
                .init(Constants.SEARCH_THRESHOLD);
        }

        public override void OnDestroyView()
        {
            // Disposed along with the view so no further searches run; the null check covers a
            // view destroyed before OnActivityCreated ran.
            searching?.Dispose();
            base.OnDestroyView();
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.Search;
        }

        public void showProgress() => progressBar.Visibility = ViewStates.Visible;

        public void hideProgress() => progressBar.Visibility = ViewStates.Gone;

        public void showResults(List<SearchChannelGroup> resultGroups)
        {
            // Clearing first means a new search replaces the previous results instead of adding to
            // them.
            results.RemoveAllViews();
            foreach (var group in resultGroups)
            {
                results.AddView(new TextView(Context) { Text = group.channelName });
                foreach (var item in group.items)
                {
                    var row = new Button(Context) { Text = item.name };
                    row.SetOnClickListener(new SearchClickListener((NavigationActivity)Activity, item, presenter));
                    results.AddView(row);
                }
            }
        }

        public void showEmptyResultsMessage(string message)
        {
            results.RemoveAllViews();
            results.AddView(new TextView(Context) { Text = message });
        }
    }
}
