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
		/// Caches by episode id alone; the profileId of the first request decides the cached result
		/// for all later profiles.
		/// </summary>
		public static IObservable<SeasonEpisodeNetwork> getEpisodeObservable(string id, string profileId = null)
		{
			return Observable.Create<SeasonEpisodeNetwork>(observer =>
			{
				try
				{
					if (!episodeTranslationCache.ContainsKey(id))
					{
						SeasonEpisodeNetwork episode = getEpisodeTranslation(id, profileId);
						if (!episodeTranslationCache.ContainsKey(id))
						{
							episodeTranslationCache.Add(id, episode);
						}
					}
					observer.OnNext(episodeTranslationCache[id]);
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
