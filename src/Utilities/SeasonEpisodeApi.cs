/*
 * Fetches episode data by id, optionally for a profile, and caches each result for the life of the
 * process so repeated subscriptions skip the request.
 */
using System;
using Newtonsoft.Json;
using System.Reactive.Linq;
using System.Collections.Generic;
using DecoupledUtilities;

namespace Utilities
{
	public static class SeasonEpisodeApi
	{
		private static Dictionary<string, SeasonEpisodeNetwork> episodeTranslationCache;

		static SeasonEpisodeApi()
		{
			episodeTranslationCache = new Dictionary<string, SeasonEpisodeNetwork>();
		}

		/// <summary>
		/// Caches by episode id and profileId, so each profile gets the result fetched for it.
		/// </summary>
		public static IObservable<SeasonEpisodeNetwork> getEpisodeObservable(string id, string profileId = null)
		{
			return Observable.Create<SeasonEpisodeNetwork>(observer =>
			{
				// An ArgumentException ends the stream with no terminal call; any other exception
				// goes to ErrorBus and then to OnError.
				try
				{
					// For id "7", a null or empty profileId both give "7/". This matches
					// getEpisodeTranslation, which omits profileId in both cases.
					var key = id + "/" + profileId;
					// The request runs inside the lock, so a key is fetched at most once, but
					// other episode lookups wait for it.
					lock (episodeTranslationCache)
					{
						if (!episodeTranslationCache.ContainsKey(key))
						{
							SeasonEpisodeNetwork episode = getEpisodeTranslation(id, profileId);
							episodeTranslationCache.Add(key, episode);
						}
						observer.OnNext(episodeTranslationCache[key]);
					}
					observer.OnCompleted();
				}
				catch (ArgumentException) { }
				catch (Exception e)
				{
					ErrorBus.postEvent(e);
					observer.OnError(e);
				}
				return System.Reactive.Disposables.Disposable.Empty;
			});
		}

		private static SeasonEpisodeNetwork getEpisodeTranslation(string episodeId, string profileId)
		{
			string url = Constants.api + "/episode/" + episodeId + "?" + AppTypeConfig.getAppType();
			if (!string.IsNullOrEmpty(profileId))
			{
				url += "&profileId=" + profileId;
			}
			return JsonUtil.ParseObjectFromJson<SeasonEpisodeNetwork>(RestClient.GET(url));
		}
	}
}
