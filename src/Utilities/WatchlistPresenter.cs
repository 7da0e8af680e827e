/*
 * Loads, edits and opens the watchlist. fetchWatchlist shows the list or an empty message, and
 * removeFromWatchlist deletes one item on the server and then removes its row. clickWatchlistLink
 * sends the user to the matching detail screen through the navigator by show type. The channel id
 * is fixed at construction and used for every fetch.
 */
using DecoupledUtilities;
using System;
using System.Collections.Generic;

namespace Utilities
{
    public class WatchlistPresenter : BasePresenter
    {
        
        public interface IView : IBaseView, IProgressView
        {
            void showWatchlist(List<WatchListItem> watchlist);
            void showEmptyWatchlistMessage(string message);
            void removeWatchlistItem(int index);
            void showDefaultErrorDialog(string title, string message);
        }

        WatchlistPresenter.IView view;
        IAnalytics analytics;
        ContentDetailNavigator navigator;
        string channelId;

        public WatchlistPresenter(IView view, IAnalytics analytics, ContentDetailNavigator navigator,string channelId)
        {
            this.view = view;
            this.analytics = analytics;
            this.navigator = navigator;
            this.channelId = channelId;
        }

        public void fetchWatchlist(string profileId, string userId)
        {
            // Unlike removeFromWatchlist, no internet check is made here; a failed request ends in
            // the error handler.
            view.showProgress();
            RxUtil.applySchedulers(WatchlistApi.getWatchlist(userId, profileId, channelId))
                .Subscribe(
                    watchlist =>
                    {
                        if (watchlist.Count > 0)
                        {
                            view.showWatchlist(watchlist);
                        }
                        else
                        {
                            // The empty message differs by build only in how it names what can be
                            // added.
                            view.showEmptyWatchlistMessage(UtilitiesClass.isMiriLix() ?
                                "You haven't added anything to your Watchlist yet.\r\n\r\n You can tap the + icon on any movie, season or episode to add it to your Watchlist." :
                                "You haven't added anything to your Watchlist yet.\r\n\r\n You can tap the + icon on any media to add it to your Watchlist.");
                        }
                        
                        view.hideProgress();
                    }, ex =>
                    {
                        // Every error is treated as an expired login and shown as the same
                        // log-out-and-back-in message.
                        view.hideProgress();
                        //assume it's a failed logged-in request - handle logout case
                        view.showDefaultErrorDialog("", "Sorry, you can’t use this feature right now. You can continue using other features of the app but if you want to use this feature please log out and back in.");
                    }
                    );
        }

        public void removeFromWatchlist(string watchlistId, int tableIndex, string title, int currentListCount)
        {
            if (!view.hasInternet()) return;
            // The analytics event is sent before the request, so it is recorded even if the
            // removal fails.
            analytics.sendEvent(GaEventFactory.getRemoveFromWatchlistEvent(title));
            // Emitted values and errors are ignored. The row is removed only when the request
            // completes, so a failed removal leaves the list unchanged.
            RxUtil.applySchedulers(WatchlistApi.removeWatchlistObservable(watchlistId))
                        .Subscribe(
                            unit => { },
                            ex => { },
                            () => { //onCompleted
                                view.removeWatchlistItem(tableIndex);
                                // currentListCount is the size before removal. For example, 1
                                // means the list is now empty, so the empty message follows.
                                if(currentListCount == 1)
                                {
                                    view.showEmptyWatchlistMessage("You haven't added anything to your Watchlist yet.\r\n\r\n You can tap the + icon on any media to add it to your Watchlist.");
                                }
                            }
                            );
        }

        public void clickWatchlistLink(WatchListItem item, Channel channel, bool isTablet)
        {
            // Matching is exact on the show type text; any other value, or null, opens nothing.
            switch (item.showtype)
            {
                case "Movies":
                    navigator.goToMovie(item.id, item.title, channel, GaConst.Category.Watchlist);
                    return;
                case "Seasons":
                    navigator.goToSeason(item.id, item.title, channel, GaConst.Category.Watchlist);
                    return;
                case "Episodes":
                    // Episodes also need their season id and whether the device is a tablet.
                    navigator.goToEpisode(item.id, item.seasonId, item.title, channel, GaConst.Category.Watchlist, isTablet);
                    return;
                case "Series":
                    navigator.goToSeries(item.id, item.title, channel, GaConst.Category.Watchlist);
                    return;
            }
        }
    }
}
