/*
 * Wraps mini-media REST calls as observables: latest episodes for a channel, a series or episode
 * by id, a PDF access check and a share link. Latest episodes are fetched once per channel, sorted
 * newest first and kept in a static dictionary for the life of the process. Later subscriptions
 * for that channel get copies of the cached list with no request. The season, episode and share
 * calls go through ApiUtil. The Observable.Create wrappers make their blocking request during
 * subscription on the subscriber's thread and return an empty disposable, so unsubscribing can't
 * cancel the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    public static class MiniMediaApi
    {
        /// <summary>
        /// Keyed by channel id; entries are only ever added, and a fetch that throws leaves no
        /// entry, so the next subscription tries again.
        /// </summary>
        static Dictionary<string, List<MiniMediaEpisodeNetwork>> latestEpisodesCache;

        static MiniMediaApi()
        {
            latestEpisodesCache = new Dictionary<string, List<MiniMediaEpisodeNetwork>>();
        }

        public static IObservable<List<MiniMediaEpisodeNetwork>> getLatestEpisodesObservables(string channelId)
        {
            // Each subscription runs this body once; on a cache hit it emits and completes without
            // any network call.
            return Observable.Create<List<MiniMediaEpisodeNetwork>>(observer =>
            {
                try
                {
                    // The lock keeps another subscriber from filling the key meanwhile.
                    lock (latestEpisodesCache)
                    {
                        if (!latestEpisodesCache.ContainsKey(channelId))
                        {
                            // A null result from parsing is cached as an empty list.
                            var latestEpisodeData = getLatestMiniMediaEpisodes(channelId);
                            latestEpisodesCache.Add(channelId, latestEpisodeData ?? new List<MiniMediaEpisodeNetwork>());
                        }
                        // ToList gives each subscriber its own copy, so a caller that changes the
                        // emitted list leaves the cached one unchanged.
                        observer.OnNext(latestEpisodesCache[channelId].ToList());
                    }
                    observer.OnCompleted();
                }
                catch (ArgumentException) { }
                catch (Exception e)
                {
                    // Failures here are posted to the error bus only; the subscriber gets no
                    // OnError and no completion, and an ArgumentException caught above is not
                    // posted either.
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }

        public static IObservable<SeriesNetwork> getSeriesObservable(string seriesId, string profileId)
        {
            // The season endpoint is asked to embed episodes with their avAssets and contentTags,
            // so one response carries the whole series.
            var apiString = Constants.api + "/season/" + seriesId + "?include=episodes,episodes.avAssets,episodes.contentTags&" + AppTypeConfig.getAppType();
            // A null or empty profile id leaves the profileId parameter off rather than sending it
            // blank.
            if (!string.IsNullOrEmpty(profileId))
            {
                apiString += "&profileId=" + profileId;
            }
            return ApiUtil.GetApiCallObservable<SeriesNetwork>(apiString);
        }

        public static IObservable<MiniMediaEpisodeNetwork> GetEpisodeObservable(string episodeId, string profileId)
        {
            var apiString = Constants.api + "/episode/" + episodeId + "?include=avAssets,series,contentTags&" + AppTypeConfig.getAppType();
            if (!string.IsNullOrEmpty(profileId))
            {
                apiString += "&profileId=" + profileId;
            }
            return ApiUtil.GetApiCallObservable<MiniMediaEpisodeNetwork>(apiString);
        }

        public static IObservable<Unit> getPdfCheckObs(string id, string profileId, string channelPartnerId, bool isAndroid, string osVersion)
        {
            // Emits a single Unit once the check request returns without throwing; the response
            // body is never read.
            return Observable.Create<Unit>(observer =>
            {
                try
                {
                    getPdfCheck(id, profileId, channelPartnerId, isAndroid, osVersion);
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    var apiException = e as ApiException;
                    if (apiException != null)
                    {
                        // Pdf is only accessible if desired profile logged in.
                        // We can't ask what the currently logged in profile is with this API
                        if (apiException.getStatusCode() == System.Net.HttpStatusCode.Unauthorized || apiException.getStatusCode() == System.Net.HttpStatusCode.Forbidden)
                        {
                            // Only 401 and 403 reach the subscriber as an error; any other failure
                            // is posted to the error bus, and the sequence gets no terminal
                            // notification.
                            observer.OnError(apiException);
                        }
                        else
                        {
                            ErrorBus.postEvent(e);
                        }
                    }
                    else
                    {
                        ErrorBus.postEvent(e);
                    }
                }
                return Disposable.Empty;
            });
        }

        public static IObservable<string> getShareUrl(string channelId, string episodeId)
        {
            var url = Constants.api + "/title/share?" + AppTypeConfig.getAppType();
            // Anonymous type property names become the JSON field names, e.g.
            // {"channelPartnerId":"abc","mediaId":"42"} for channelId "abc" and episodeId "42".
            var body = JsonConvert.SerializeObject(new
                        {
                            channelPartnerId = channelId,
                            mediaId = episodeId
                        });
            // Only the url field of the response is passed on to subscribers.
            return ApiUtil.PostApiCallObservable<UrlToShare>(url, body).Select((urlToShare) => urlToShare.url);
        }

        static void getPdfCheck(string id, string profileId, string channelPartnerId, bool isAndroid, string osVersion)
        {   
            var apiString = ApiUrlUtil.PdfAssetUrl(isAndroid, osVersion, channelPartnerId, profileId, id);
            // The returned body is discarded; getPdfCheckObs sorts any ApiException thrown here by
            // its status code.
            RestClient.GET(apiString, RetryAttempt.Once);
        }

        static List<MiniMediaEpisodeNetwork> getLatestMiniMediaEpisodes(string channelPartnerId)
        {
            // The numeric type segment and channelPartnerId select the episodes, and include pulls
            // avAssets, series and contentTags into each one.
            var episode = RestClient.GET(Constants.api + "/episode/byType/" + 45003 + "?" 
                                         + "channelPartnerId=" + channelPartnerId 
                                         + "&include=avAssets,series,contentTags&" + AppTypeConfig.getAppType(), RetryAttempt.Once);

            var latestEpisodes = JsonUtil.ParseListFromJsonArray<MiniMediaEpisodeNetwork>(
                episode
            );
            if (latestEpisodes != null)
            {
                // Sorted by parsed air date, newest first, with episode number breaking ties: two
                // episodes aired the same day with numbers 3 and 5 come out as 5 then 3. A null
                // parse result skips sorting and is returned as null.
                latestEpisodes = latestEpisodes.OrderByDescending(e => DateTimeUtil.ParseProduceDate(e.airDate)).ThenByDescending(e => e.episodeNumber).ToList();
            }
            return latestEpisodes;
        }
    }
}
