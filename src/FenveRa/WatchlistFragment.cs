/*
 * Shows the current profile's watchlist as rows of buttons, built in code inside a scroll view.
 * WatchlistPresenter does the fetching, opening and removing, and calls back into this fragment
 * through WatchlistPresenter.IView to show progress, the list, an empty message, a removed row or
 * an error. The items list is kept in the same order as the child rows, which lets a removal by
 * index take out the matching row.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The profile's watchlist by type (movies, seasons, episodes, series); a tap opens the title, Remove takes it off.
    /// </summary>
    public class WatchlistFragment : BaseNavFragment, WatchlistPresenter.IView
    {
        /// <summary>
        /// Created in OnActivityCreated, after OnCreateView has built progressBar and rows, so
        /// callbacks always find the views.
        /// </summary>
        WatchlistPresenter presenter;
        ProgressBar progressBar;
        LinearLayout rows;
        /// <summary>
        /// Mirrors the child views of rows, one entry per row at the same index.
        /// </summary>
        readonly List<WatchListItem> items = new List<WatchListItem>();

        public static WatchlistFragment newInstance()
        {
            return new WatchlistFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var scroll = new ScrollView(Context);
            var page = new LinearLayout(Context);
            scroll.AddView(page);
            page.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            page.AddView(rows = new LinearLayout(Context));
            return scroll;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            presenter = new WatchlistPresenter(this, AnalyticsAndroid.getInstance(), new ContentDetailNavigator(this, AnalyticsAndroid.getInstance()), User.GetCurrentChannelId());
            // The watchlist is requested once, when the activity is created, for the current
            // profile and user.
            presenter.fetchWatchlist(User.getCurrentProfileId(), User.getUserId());
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.Watchlist;
        }

        public void showProgress() => progressBar.Visibility = ViewStates.Visible;

        public void hideProgress() => progressBar.Visibility = ViewStates.Gone;

        public void showWatchlist(List<WatchListItem> watchlist)
        {
            // The old items and rows are dropped first, so calling this again replaces the list
            // instead of adding to it.
            items.Clear();
            rows.RemoveAllViews();
            foreach (var item in watchlist)
            {
                var row = new LinearLayout(Context);
                var open = new Button(Context) { Text = item.title + " (" + item.showtype + ")" };
                // The channel and tablet check are read at tap time, not when the row is built.
                open.Click += (s, e) => presenter.clickWatchlistLink(item, User.getCurrentChannel(), UtilAndroid.isTablet());
                var remove = new Button(Context) { Text = "Remove" };
                // The index is looked up at tap time, so it stays correct after earlier rows were
                // removed. For example, after the first of three rows is removed, the third is at
                // index 1.
                remove.Click += (s, e) => presenter.removeFromWatchlist(item.watchlistId, items.IndexOf(item), item.title, items.Count);
                row.AddView(open);
                row.AddView(remove);
                rows.AddView(row);
                items.Add(item);
            }
        }

        /// <summary>
        /// Adds the message as one more child of rows, without adding an entry to items.
        /// </summary>
        public void showEmptyWatchlistMessage(string message)
        {
            rows.AddView(new TextView(Context) { Text = message });
        }

        /// <summary>
        /// Removes from both items and rows at the same index, which keeps them in line.
        /// </summary>
        public void removeWatchlistItem(int index)
        {
            items.RemoveAt(index);
            rows.RemoveView(rows.GetChildAt(index));
        }

        public void showDefaultErrorDialog(string title, string message)
        {
            // Passes to the showDefaultDialog of the base class.
            showDefaultDialog(title, message);
        }
    }
}
