/*
 * Fetches carousel rows from the API and streams them to observers, keeping fetched rows in
 * process-wide dictionaries so later subscriptions reuse them. Each public method returns an
 * observable whose body runs synchronously on subscription. The body reads a list of row
 * descriptors, fetches each row's items by its link while holding cacheLock, and pushes the
 * results to the observer. Every subscription registers a cancellation source in sources.
 * clearCache cancels all of them, so running loops stop at their next row check, and later
 * subscriptions have to fetch again.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
	public static class CarouselApi
	{
		/// <summary>
		/// Holds one source per subscription, added when the subscription starts and removed only
		/// by clearCache. The token is checked only between rows, so a row whose fetch has already
		/// started still finishes.
		/// </summary>
		private static List<System.Threading.CancellationTokenSource> sources = new List<System.Threading.CancellationTokenSource>();
		// Guards the three caches, which clearCache swaps for fresh ones.
		private static readonly object cacheLock = new object();
		/// <summary>
		/// Keyed by a row's link and shared by the standard, community and mini-media streams, so
		/// whichever stream fetches a link first decides the entry the others get.
		/// </summary>
		private static Dictionary<string, StandardCarouselRow> rowCache;
		private static Dictionary<string, StandardGenreRow> genreCache;
		/// <summary>
		/// Keyed by the marketing uri; each value is the whole list parsed from that uri.
		/// </summary>
		private static Dictionary<string, List<MarketingCarouselRow>> marketingCache;

		static CarouselApi()
		{
			rowCache = new Dictionary<string, StandardCarouselRow>();
			marketingCache = new Dictionary<string, List<MarketingCarouselRow>>();
			genreCache = new Dictionary<string, StandardGenreRow>();
		}

		/// <summary>
		/// Cancelling makes every running loop skip its remaining rows; afterwards each row is
		/// fetched again the next time it is requested.
		/// </summary>
		public static void clearCache()
		{
			lock (sources)
			{
				foreach (System.Threading.CancellationTokenSource source in sources)
				{
					source.Cancel();
				}
				sources.Clear();
			}
			marketingCache = new Dictionary<string, List<MarketingCarouselRow>>();
			rowCache = new Dictionary<string, StandardCarouselRow>();
			genreCache = new Dictionary<string, StandardGenreRow>();
		}

		public static IObservable<StandardCarouselRow> getCarouselRowObservable(string channelPartnerId, int currentPage, string profileId = null)
		{
			// Observable.Create runs this body on every subscription, on the subscriber's thread.
			// Because it returns Disposable.Empty, disposing the subscription does not stop the
			// loop; only clearCache's cancellation does.
			return Observable.Create<StandardCarouselRow>(observer =>
			{
				var cancellationTokenSource = new System.Threading.CancellationTokenSource();
				var cancellationToken = cancellationTokenSource.Token;
				lock (sources) sources.Add(cancellationTokenSource);
				// An ArgumentException ends the stream silently, with neither OnCompleted nor
				// OnError. Any other exception goes to ErrorBus, and the observer likewise gets no
				// terminal call.
				try
				{
					// The descriptor list is requested outside any lock and again on every
					// subscription; only each row's items are cached.
					foreach (CarouselRow row in getCarouselRowList(channelPartnerId, currentPage, profileId))
					{
						if (!cancellationToken.IsCancellationRequested)
						{
							StandardCarouselRow finalStandardRow;
							// The HTTP fetch runs while cacheLock is held. Each link is therefore
							// fetched once even with concurrent subscribers, but every other
							// stream waits during that request.
							lock (cacheLock)
							{
								if (!rowCache.ContainsKey(row.link))
								{
									List<CarouselItem> rowItems = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CarouselItem>>(RestClient.GET(row.link));
									StandardCarouselRow standardRow = new StandardCarouselRow
									{
										header = row.heading,
										type = row.type,
										carouselType = row.carouselType,
										link = row.link,
										items = rowItems
									};
									rowCache.Add(row.link, standardRow);
								}
								else
								{
									Console.WriteLine($"Fetched from cache: {row.link}");
								}
								// Rows are emitted even when their items list is empty, unlike the
								// community, mini-media and genre streams.
								finalStandardRow = rowCache[row.link];
							}
							observer.OnNext(finalStandardRow);
						}
					}
					observer.OnCompleted();
				}
				catch (ArgumentException) { }
				catch (Exception e)
				{
					ErrorBus.postEvent(e);
				}
				return System.Reactive.Disposables.Disposable.Empty;
			});
		}

		public static IObservable<List<MarketingCarouselRow>> getMarketingRowObservable(string uri)
		{
			return Observable.Create<List<MarketingCarouselRow>>(observer =>
			{
				var cancellationTokenSource = new System.Threading.CancellationTokenSource();
				var cancellationToken = cancellationTokenSource.Token;
				lock (sources) sources.Add(cancellationTokenSource);
				try
				{
					// Emits at most one value, the cached or freshly fetched list for uri; a
					// cancelled subscription emits nothing.
					if (!cancellationToken.IsCancellationRequested)
					{
						lock (cacheLock)
						{
							if (!marketingCache.ContainsKey(uri))
							{
								// The parsed list is cached as it is, including an empty one, so
								// an empty response is not requested again until clearCache.
								marketingCache.Add(uri, getMarketingRow(uri));
							}
						observer.OnNext(marketingCache[uri]);
						}
					}
				}
				catch (ArgumentException) { }
				catch (Exception e)
				{
					ErrorBus.postEvent(e);
				}
				return System.Reactive.Disposables.Disposable.Empty;
			});
		}

		public static IObservable<StandardGenreRow> getGenreRowObservable(string channelId, string profileId = null)
		{
			return Observable.Create<StandardGenreRow>(observer =>
			{
				var cancellationTokenSource = new System.Threading.CancellationTokenSource();
				var cancellationToken = cancellationTokenSource.Token;
				lock (sources) sources.Add(cancellationTokenSource);
				try
				{
					if (!cancellationToken.IsCancellationRequested)
					{
						// combineGenreLinks makes two list requests, for movies and for seasons,
						// on every subscription before any cached row can be reused.
						foreach (GenreCarouselRow row in combineGenreLinks(channelId, profileId))
						{
							if (!cancellationToken.IsCancellationRequested)
							{
								// Key joins both links, for example "a|b"; a heading with only
								// movies or only seasons has an empty link on the other side, and
								// no items there.
								string rowCacheKey = string.Format("{0}|{1}", row.movies?.link, row.seasons?.link);
								lock (cacheLock)
								{
									if (!genreCache.ContainsKey(rowCacheKey))
									{
										// A missing side gets an empty list without a request. A
										// present side is fetched even if another cached key
										// already holds that same link.
										List<CarouselItem> movieItems = row.movies == null ? new List<CarouselItem>() : JsonUtil.ParseListFromJsonArray<CarouselItem>(RestClient.GET(row.movies.link));
										List<CarouselItem> seasonItems = row.seasons == null ? new List<CarouselItem>() : JsonUtil.ParseListFromJsonArray<CarouselItem>(RestClient.GET(row.seasons.link));
										StandardGenreRow standardRow = new StandardGenreRow
										{
											header = row.heading,
											movieItems = movieItems,
											seasonItems = seasonItems
										};
										genreCache.Add(rowCacheKey, standardRow);
									}
									StandardGenreRow finalStandardRow = genreCache[rowCacheKey];
									// Only rows with at least one movie or season item are
									// emitted. Empty rows stay cached, so they are not requested
									// again.
									if (finalStandardRow.movieItems.Count > 0 || finalStandardRow.seasonItems.Count > 0)
									{
										observer.OnNext(genreCache[rowCacheKey]);
									}
								}
							}
						}
					}
					observer.OnCompleted();
				}
				catch (ArgumentException) { }
				catch (Exception e)
				{
					// The genre rows are fetched afresh by the next call.
					genreCache = new Dictionary<string, StandardGenreRow>();
					ErrorBus.postEvent(e);
				}
				return System.Reactive.Disposables.Disposable.Empty;
			});
		}

		public static IObservable<StandardCarouselRow> getCommunityHomepageObservable(string channelPartnerId, int currentPage, string profileId = null)
		{
			return Observable.Create<StandardCarouselRow>(observer =>
			{
				var cancellationTokenSource = new System.Threading.CancellationTokenSource();
				var cancellationToken = cancellationTokenSource.Token;
				lock (sources) sources.Add(cancellationTokenSource);
				try
				{
					foreach (CarouselRow row in getCarouselRowList(channelPartnerId, currentPage, profileId))
					{
						if (!cancellationToken.IsCancellationRequested)
						{
							string heading = row.heading;
							// Compares case-sensitively against two fixed headings. Every other
							// row is skipped without a request.
							if (heading == "Free Small Group Resources" || heading == "Premium Christian Movies")
							{
								// Uses the same link key as the standard stream, so a row cached
								// by either stream is reused by the other.
								string rowCacheKey = row.link;
								lock (cacheLock)
								{
									if (!rowCache.ContainsKey(rowCacheKey))
									{
										List<CarouselItem> rowItems = JsonUtil.ParseListFromJsonArray<CarouselItem>(RestClient.GET(rowCacheKey));
										StandardCarouselRow standardRow = new StandardCarouselRow
										{
											header = heading,
											type = row.type,
											carouselType = row.carouselType,
											link = rowCacheKey,
											items = rowItems
										};
										rowCache.Add(rowCacheKey, standardRow);
									}
									else
									{
										Console.WriteLine($"Fetched from cache: {rowCacheKey}");
									}
									// Rows with no items stay cached but are not emitted.
									if (rowCache[rowCacheKey].items.Count > 0)
									{
										observer.OnNext(rowCache[rowCacheKey]);
									}
								}
							}
						}
					}
					observer.OnCompleted();
				}
				catch (ArgumentException) { }
				catch (Exception e)
				{
					ErrorBus.postEvent(e);
				}
				return System.Reactive.Disposables.Disposable.Empty;
			});
		}

		public static IObservable<StandardCarouselRow> getMiniMediaCarouselObservable(string channelId)
		{
			return Observable.Create<StandardCarouselRow>(observer =>
			{
				var cancellationTokenSource = new System.Threading.CancellationTokenSource();
				var cancellationToken = cancellationTokenSource.Token;
				lock (sources) sources.Add(cancellationTokenSource);
				try
				{
					// The links in this dynamic per-channel list return a different item shape,
					// which getMediaItems converts.
					foreach (CarouselRow row in getMiniMediaCarousel(channelId))
					{
						if (!cancellationToken.IsCancellationRequested)
						{
							lock (cacheLock)
							{
								if (!rowCache.ContainsKey(row.link))
								{
									// The converted items are cached under the link in rowCache,
									// the same dictionary the other streams read.
									List<CarouselItem> rowItems = getMediaItems(row.link);
									StandardCarouselRow standardRow = new StandardCarouselRow
									{
										header = row.heading,
										type = row.type,
										carouselType = row.carouselType,
										episodeThumbTypeId = row.episodeThumbTypeId,
										items = rowItems
									};
									rowCache.Add(row.link, standardRow);
								}
								if (rowCache[row.link].items.Count > 0)
								{
									observer.OnNext(rowCache[row.link]);
								}
							}
						}
					}
					observer.OnCompleted();
				}
				catch (ArgumentException) { }
				catch (Exception e)
				{
					ErrorBus.postEvent(e);
				}
				return System.Reactive.Disposables.Disposable.Empty;
			});
		}

		private static List<CarouselRow> getCarouselRowList(string channelPartnerId, int currentPage, string profileId = null)
		{
			// currentPage is sent as carouselFeatureType, and all values are concatenated without
			// URL encoding. For example, channelPartnerId "12" and currentPage 3 give
			// ".../carousels/list?{appType}&carouselFeatureType=3&channelPartnerId=12".
			string url = Constants.api + "/carousels/list?" + AppTypeConfig.getAppType();
			url += string.Format("&carouselFeatureType={0}&channelPartnerId={1}", currentPage, channelPartnerId);
			if (profileId.IsNotNullOrEmpty())
			{
				url += "&profileId=" + profileId;
			}
			return JsonUtil.ParseListFromJsonArray<CarouselRow>(RestClient.GET(url));
		}

		private static List<MarketingCarouselRow> getMarketingRow(string uri)
		{
			return JsonUtil.ParseListFromJsonArray<MarketingCarouselRow>(RestClient.GET(uri));
		}

		private static List<CarouselRow> getGenreRowList(string channelPartnerId, string type, string profileId = null)
		{
			string url = Constants.api + "/carousels/genres/" + type + "/" + channelPartnerId + "?" + AppTypeConfig.getAppType();
			// Checks only for null, so an empty profileId still adds "&profileId=" with no value.
			if (profileId != null)
			{
				url += "&profileId=" + profileId;
			}
			return JsonUtil.ParseListFromJsonArray<CarouselRow>(RestClient.GET(url));
		}

		private static List<CarouselRow> getMiniMediaCarousel(string channelId)
		{
			return JsonUtil.ParseListFromJsonArray<CarouselRow>(RestClient.GET(Constants.api + "/carousels/dynamic/" + channelId + "?" + AppTypeConfig.getAppType()));
		}

		private static List<CarouselItem> getMediaItems(string link)
		{
			// Copies only posters, seasonId and title from each entry; the other CarouselItem
			// fields keep their defaults.
			List<ChurchCarousel> carouselItems = JsonUtil.ParseListFromJsonArray<ChurchCarousel>(RestClient.GET(link));
			List<CarouselItem> media = new List<CarouselItem>();
			foreach (ChurchCarousel item in carouselItems)
			{
				media.Add (new CarouselItem
				{
						posters = item.posters,
						seasonId = item.seasonId,
						title = item.title
				});
			}
			return media;
		}

		/// <summary>
		/// Merges the movie and season genre lists into one row per heading. Movie headings must be
		/// distinct: a repeat makes Add throw ArgumentException, which the genre stream swallows,
		/// so it ends without rows and without a cache reset.
		/// </summary>
		private static List<GenreCarouselRow> combineGenreLinks(string channelId, string profileId = null)
		{
			List<CarouselRow> movieRows = getGenreRowList(channelId, "movies", profileId);
			List<CarouselRow> seasonRows = getGenreRowList(channelId, "seasons", profileId);

			Dictionary<string, GenreCarouselRow> linksDictionary = new Dictionary<string, GenreCarouselRow>();
			List<GenreCarouselRow> rows = new List<GenreCarouselRow>();
			foreach (CarouselRow movieRow in movieRows)
			{
				linksDictionary.Add(movieRow.heading, new GenreCarouselRow { heading = movieRow.heading, movies = movieRow });
				// Reserves one null slot per movie row so that each movie heading can later be
				// placed at its one-based position.
				rows.Add(null);
			}
			foreach (CarouselRow seasonRow in seasonRows)
			{
				if (!linksDictionary.ContainsKey(seasonRow.heading))
				{
					linksDictionary.Add(seasonRow.heading, new GenreCarouselRow { heading = seasonRow.heading, seasons = seasonRow });
				}
				else
				{
					linksDictionary[seasonRow.heading].seasons = seasonRow;
				}
			}
			foreach (KeyValuePair<string, GenreCarouselRow> entry in linksDictionary)
			{
				// A heading present only in seasons has no movie position and takes a slot of its
				// own; an out-of-range position throws ArgumentOutOfRangeException, and the genre
				// stream ends without rows.
				if (entry.Value.movies == null)
				{
					rows.Add(entry.Value);
					continue;
				}
				// Example: movies "Drama" at position 2 and "Action" at position 1, plus seasons
				// "Drama" and "Kids", fill the slots as [Action, Drama] and then append Kids.
				// Drama carries both links.
				rows[linksDictionary[entry.Key].movies.position - 1] = entry.Value;
			}
			// The final order is by heading through culture-sensitive string.Compare, which
			// replaces the position order. A slot that no position filled stays null and makes the
			// sort throw.
			rows.Sort(((x, y) => string.Compare(x.heading, y.heading)));
			return rows;
		}
	}
}
