using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    /// <summary>
    /// Season data is cached by id; the profile id only affects the first fetch for each id.
    /// </summary>
    public static class SeasonApi
    {
        /// <summary>
        /// Never cleared, so later subscriptions reuse the first response even when the profile id
        /// differs.
        /// </summary>
        static Dictionary<string, SeasonNetwork> seasonTranslationCache;

        static SeasonApi()
        {
            seasonTranslationCache = new Dictionary<string, SeasonNetwork>();
        }

        public static IObservable<Season> getSeasonDataObservable(string id, string profileId = null)
        {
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
                    if (!seasonTranslationCache.ContainsKey(id))
                    {
                        var data = getSeasonTranslation(id, profileId);
                        // Checked again because another subscription may have added the id during
                        // the fetch.
                        if (!seasonTranslationCache.ContainsKey(id))
                        {
                            seasonTranslationCache.Add(id, data);
                        }
                    }
                    observer.OnNext(seasonTranslationCache[id]);
                    observer.OnCompleted();
                }
                catch (System.ArgumentException) { }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }

        static string getSingleSeriesId(string channelPartnerId)
        {
            var singleSeries = JsonConvert.DeserializeObject<SingleSeries>(RestClient.GET(Constants.api + "/SingleSeries/" + channelPartnerId + "?" + AppTypeConfig.getAppType(), RetryAttempt.Once));

            // Takes the first season of the single series; an empty seasons list throws, and that
            // exception goes to the error bus.
            return singleSeries.data.seasons.data[0].seasonTranslationId;
        }

        static SeasonNetwork getSeasonTranslation(string id, string profileId = null)
        {
            var api = Constants.api + "/season/" + id + "?include=episodes&" + AppTypeConfig.getAppType();
            if (!string.IsNullOrEmpty(profileId))
            {
                api += "&profileId=" + profileId;
            }
            return JsonUtil.ParseObjectFromJson<SeasonNetwork>(RestClient.GET(api, RetryAttempt.Once));
        }
    }
}
