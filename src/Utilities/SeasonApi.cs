/*
 * Fetches season data with its episodes, and the season id of a channel partner's single series.
 * Season responses are cached by id and profile id in a locked static dictionary and mapped to
 * Season objects with SeasonMapper for callers. Every request runs synchronously during
 * subscription. Failures are posted to the error bus and passed to the subscriber, though the
 * season call drops an ArgumentException without notifying anyone.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    /// <summary>
    /// Season data is cached by id and profile id.
    /// </summary>
    public static class SeasonApi
    {
        /// <summary>
        /// Never cleared, so later subscriptions for the same id and profile id reuse the first
        /// response.
        /// </summary>
        static Dictionary<string, SeasonNetwork> seasonTranslationCache;

        static SeasonApi()
        {
            seasonTranslationCache = new Dictionary<string, SeasonNetwork>();
        }

        public static IObservable<Season> getSeasonDataObservable(string id, string profileId = null)
        {
            // The mapping runs again for each subscription, even when the network object comes
            // from the cache.
            return getSeasonObservable(id, profileId).Select(SeasonMapper.NetworkToSeason);
        }

        public static IObservable<string> getSingleSeriesIdObservable(string channelPartnerId)
        {
            return Observable.Create<string>(observer =>
            {
                try
                {
                    observer.OnNext(getSingleSeriesId(channelPartnerId));
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }
                return Disposable.Empty;
            });
        }

        static IObservable<SeasonNetwork> getSeasonObservable(string id, string profileId = null)
        {
            return Observable.Create<SeasonNetwork>(observer =>
            {
                try
                {
                    // Null and empty profile ids share the key "id/", which matches
                    // getSeasonTranslation omitting profileId in both cases; e.g. "s9/" versus
                    // "s9/p1".
                    var key = id + "/" + profileId;
                    lock (seasonTranslationCache)
                    {
                        if (!seasonTranslationCache.ContainsKey(key))
                        {
                            var data = getSeasonTranslation(id, profileId);
                            seasonTranslationCache.Add(key, data);
                        }
                        observer.OnNext(seasonTranslationCache[key]);
                    }
                    observer.OnCompleted();
                }
                catch (System.ArgumentException) { }
                catch (Exception e)
                {
                    // An ArgumentException is caught above with no notification; any other
                    // exception is reported on the error bus and sent to the subscriber.
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }
                return Disposable.Empty;
            });
        }

        static string getSingleSeriesId(string channelPartnerId)
        {
            // The response must contain the nested data.seasons.data path, since it is read
            // directly on the next line.
            var singleSeries = JsonConvert.DeserializeObject<SingleSeries>(RestClient.GET(Constants.api + "/SingleSeries/" + channelPartnerId + "?" + AppTypeConfig.getAppType(), RetryAttempt.Once));

            // Takes the first season of the single series; an empty seasons list throws, and that
            // exception goes to the error bus and the subscriber.
            return singleSeries.data.seasons.data[0].seasonTranslationId;
        }

        static SeasonNetwork getSeasonTranslation(string id, string profileId = null)
        {
            // Only episodes are included here, while the mini-media series call to the same season
            // endpoint also asks for their avAssets and contentTags.
            var api = Constants.api + "/season/" + id + "?include=episodes&" + AppTypeConfig.getAppType();
            if (!string.IsNullOrEmpty(profileId))
            {
                api += "&profileId=" + profileId;
            }
            return JsonUtil.ParseObjectFromJson<SeasonNetwork>(RestClient.GET(api, RetryAttempt.Once));
        }
    }
}
