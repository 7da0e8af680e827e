/*
 * After an item is added, shows a dialog titled with the content name. Its second button opens the
 * watchlist: it selects the watchlist tab when the main menu has a watchlist button, otherwise it
 * replaces the current fragment with a new WatchlistFragment.
 */
using System;
using Android.App;
using Android.Content;
using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Content type codes for the watchlist.
    /// </summary>
    public class WatchlistConst
    {
        public const String TYPE_MOVIE = "film";
        public const String TYPE_SEASON = "season";
        public const String TYPE_EPISODE = "epi";
        public const String TYPE_SERIES = "Minimedia";
    }

    public class WatchlistHelper
    {
        private NavigationActivity navActivity;
        private String contentName;

        public WatchlistHelper(NavigationActivity navActivity, String contentName)
        {
            this.navActivity = navActivity;
            this.contentName = contentName;
        }

        public void addToWatchlistSuccess()
        {
            NavDelegate navDelegate = NavDelegate.getInstance();
            // The index is looked up once, when the dialog is built, and the button action uses
            // that captured value; -1 means the main menu has no watchlist button.
            var watchlistIndex = UtilitiesClass.getIndexOfButtonInMenu(ButtonType.Watchlist, navDelegate.getMainButtons());

            Action watchlistAction = () =>
            {
                if (watchlistIndex == -1)
                {
                    navActivity.replaceFragment(WatchlistFragment.newInstance(), "watchlist_fragment");
                }
                else
                {
                    navActivity.selectTab(watchlistIndex);
                }
            };

            var dialog = new CustomDialogFragment.Builder(contentName, "Successfully added to your Watchlist")
                .secondButton("View Watchlist", watchlistAction)
                .build();

            UtilAndroid.showDialog(navActivity, dialog, false);
        }
    }
}
