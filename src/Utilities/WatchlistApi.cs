/*
 * Calls the watchlist endpoints: it adds an item by POST, removes one by DELETE and loads the
 * whole list. getWatchlist issues four GET requests, one per numeric list type, and zips their
 * results into one list of WatchListItem ordered movies, seasons, episodes, then the fourth group
 * tagged as Series. Each network item is mapped with HTML stripped from its synopsis.
 */
namespace Utilities
{
	using System;
	using System.Collections.Generic;
	using System.Reactive;
	using System.Reactive.Linq;
	using Newtonsoft.Json;
	using System.Reactive.Disposables;
	using System.Net.Http;
	using static DecoupledUtilities.StringUtil;

	public static class WatchlistApi
	{
		public const string ITEM_TYPE_MOVIE = "Movies";
		public const string ITEM_TYPE_SEASON = "Seasons";
		public const string ITEM_TYPE_EPISODE = "Episodes";
		public const string ITEM_TYPE_SERIES = "Series";

		public static IObservable<Unit> addToWatchlistObservable(string id, string type, string userId, string profileId, string channelId)
		{
			string seasonId = "";
			string libraryId = "";
			// Only the type string "epi" sends the id as libraryId; any other type sends it as
			// seasonId, and the unused field is posted as an empty string. userId is not included
			// in the body.
			if (type == "epi")
			{
				libraryId = id;
			}
            else
            {
				seasonId = id;
			}

			var body = JsonConvert.SerializeObject(new
			{
				profileId = profileId,
				channelId = channelId,
				libraryId = libraryId,
				seasonId = seasonId,
			});
			return ApiUtil.PostApiCallObservable(Constants.api + "/users/profiles/watchlist?" + AppTypeConfig.getAppType(), body, ErrorHandleType.ToErrorBus);
		}

		public static IObservable<Unit> removeWatchlistObservable(string watchlistId)
		{
			return Observable.Create<Unit>(observer =>
            {
                try
                {
					string profileId = User.getCurrentProfileId();
					var relativeUrl = Constants.api + "/users/profiles/watchlist/" + watchlistId + "?profileId=" + profileId + "&" + AppTypeConfig.getAppType();
					HttpResponseMessage response = RestClient.DELETE(relativeUrl, null);
                    // The observable completes only on 200 OK; any other status emits nothing and
                    // never completes, and exceptions go to ErrorBus instead of OnError.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
						observer.OnCompleted();
					}

				}
                catch (Exception err)
                {
					ErrorBus.postEvent(err);
                }


				return Disposable.Empty;
			});
        }

		public static IObservable<List<WatchListItem>> getWatchlist(string userId, string profileId, string channelId)
		{
			// Each numeric code selects which list a request fetches; the result of the fourth is
			// labelled ITEM_TYPE_SERIES below.
			IObservable<List<WatchlistItemNetwork>> moviesObservable = GetWatchlistObservable(userId, profileId, channelId, 46003);
			IObservable<List<WatchlistItemNetwork>> seasonsObservable = GetWatchlistObservable(userId, profileId, channelId, 46001);
			IObservable<List<WatchlistItemNetwork>> episodesObservable = GetWatchlistObservable(userId, profileId, channelId, 45002);
			IObservable<List<WatchlistItemNetwork>> mediaObservable = GetWatchlistObservable(userId, profileId, channelId, 46002);

			// Zip waits until all four sources have emitted and pairs their values by position, so
			// if any source emits nothing the combined list is never produced.
			return moviesObservable.Zip(seasonsObservable, episodesObservable, mediaObservable, (movies, seasons, episodes, media) =>
            {
				List<WatchListItem> arr = new List<WatchListItem>();

				foreach (var movie in movies)
				{
					WatchListItem watchListItem = WatchListItemNetworkToWatchListItem(movie, ITEM_TYPE_MOVIE);
					arr.Add(watchListItem);
				}

				foreach (var season in seasons)
                {
					WatchListItem watchListItem = WatchListItemNetworkToWatchListItem(season, ITEM_TYPE_SEASON);
					arr.Add(watchListItem);
				}

				foreach (var episode in episodes)
                {
					WatchListItem watchListItem = WatchListItemNetworkToWatchListItem(episode, ITEM_TYPE_EPISODE);
					arr.Add(watchListItem);
				}

				foreach (var item in media)
                {
					WatchListItem watchListItem = WatchListItemNetworkToWatchListItem(item, ITEM_TYPE_SERIES);
					arr.Add(watchListItem);
				}

				return arr;
			});
		}

		private static IObservable<List<WatchlistItemNetwork>> GetWatchlistObservable(string userId, string profileId, string channelId, int watchlistType)
        {
			var url = ApiUrlUtil.WatchListUrl(channelId, userId, profileId, watchlistType);

			return ApiUtil.GetApiCallListObservable<WatchlistItemNetwork>(url, ErrorHandleType.ToErrorBus);
        }

		private static WatchListItem WatchListItemNetworkToWatchListItem(WatchlistItemNetwork network, string showType)
        {
			// posters?.thumb yields null when posters is missing instead of throwing.
			return new WatchListItem
			{
				id = network.id,
				seasonId = network.seasonId,
				watchlistId = network.watchlistId,
				title = network.name,
				synopsis = RemoveHtml(network.synopsis),
				showtype = showType,
				listImage = network.posters?.thumb
			};
        }

	}

}
