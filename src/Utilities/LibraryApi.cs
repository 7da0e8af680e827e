/*
 * Keeps a process-wide library of the user's entitled movies, seasons and series, filled from the
 * library endpoint and handed out as copies. getEntitlements refreshes the cache on each
 * subscription and then emits new lists built from it. Entries are only added, never removed,
 * until clearCache replaces the lists with empty ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
	public class LibraryItems
	{
		public List<LibraryItem> movies;
		public List<LibraryItem> seasons;
		public List<LibraryItem> media;

		public LibraryItems()
		{
		}
	}

	public static class LibraryApi
	{
		/// <summary>
		/// Accumulates across every call, whatever user, profile or channel is passed, with
		/// duplicates removed per list by id string.
		/// </summary>
		private static LibraryItems entitlementsCache;

		static LibraryApi()
		{
			entitlementsCache = new LibraryItems
			{
				movies = new List<LibraryItem>(),
				seasons = new List<LibraryItem>(),
				media = new List<LibraryItem>()
			};
		}

		public static void clearCache()
		{
			entitlementsCache = new LibraryItems
			{
				movies = new List<LibraryItem>(),
				seasons = new List<LibraryItem>(),
				media = new List<LibraryItem>()
			};
		}

		public static IObservable<LibraryItems> getEntitlements(string userId, string profileId, string channelId)
		{
			return Observable.Create<LibraryItems>(observer =>
			{
				try
				{
					// Must run before the copy so the emitted lists include this response. A
					// failed request emits nothing but OnError, after posting to ErrorBus.
					getEntitlementUrls(userId, profileId, channelId);
					// ToList gives the observer its own lists, so later refreshes do not change
					// what it received; the LibraryItem objects themselves are shared.
					LibraryItems item = new LibraryItems
					{
						movies = entitlementsCache.movies.ToList(),
						seasons = entitlementsCache.seasons.ToList(),
						media = entitlementsCache.media.ToList()
					};
					observer.OnNext(item);
					observer.OnCompleted();
				}
				catch (Exception e)
				{
					ErrorBus.postEvent(e);
					observer.OnError(e);
				}
				return System.Reactive.Disposables.Disposable.Empty;
			});
		}

		private static void getEntitlementUrls(string userId, string profileId, string channelId)
		{
			// The ids are concatenated unencoded into the query. A typeId that matches none of the
			// three cases is ignored.
			List<Entitlements> urlItems = JsonUtil.ParseListFromJsonArray<Entitlements>(RestClient.GET(Constants.api + "/users/library?channelPartnerId=" + channelId + "&userId=" + userId + "&profileId=" + profileId + "&" + AppTypeConfig.getAppType()));
			foreach (Entitlements urlItem in urlItems)
			{
				switch (urlItem.typeId)
				{
					case 46003: // Movie
						// An id already in the list is skipped, so a refresh never duplicates an
						// entry or updates its title or poster.
						if (entitlementsCache.movies.FindIndex((f => f.id == urlItem.id.ToString())) == -1)
						{
							entitlementsCache.movies.Add(new LibraryItem
							{
								title = urlItem.title,
								thumbPath = new FilePath
								{
									type = FilePathType.Api,
									url = urlItem.posters.normal
								},
								id = urlItem.id.ToString(),
								type = LibraryItemType.Movie
							});
						}
						break;
					case 46001: // Season
						if (entitlementsCache.seasons.FindIndex((f => f.id == urlItem.id.ToString())) == -1)
						{
							entitlementsCache.seasons.Add(new LibraryItem
							{
								title = urlItem.title,
								thumbPath = new FilePath
								{
									type = FilePathType.Api,
									url = urlItem.posters.normal
								},
								id = urlItem.id.ToString(),
								type = LibraryItemType.Season
							});
						}
						break;
					// Series entries are stored in the media list.
					case 46002: // Series
						if (entitlementsCache.media.FindIndex((f => f.id == urlItem.id.ToString())) == -1)
						{
							entitlementsCache.media.Add(new LibraryItem
							{
								title = urlItem.title,
								thumbPath = new FilePath
								{
									type = FilePathType.Api,
									url = urlItem.posters.normal
								},
								id = urlItem.id.ToString(),
								type = LibraryItemType.Series
							});
						}
						break;
				}
			}
		}
	}
}
