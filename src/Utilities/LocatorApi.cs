/*
 * Builds location lookups against the API. Free-text queries go through ApiUtil, while region
 * lookups are fetched once per region id and kept in a static cache for later subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    public static class LocatorApi
    {
        public static IObservable<List<LocatorResult>> GetSearchQuery(string queryString, string channelPartnerId)
        {
            // The query text is URL-encoded because it becomes a path segment; errors are handled
            // as ErrorHandleType.ToErrorBus directs.
            return ApiUtil.GetApiCallListObservable<LocatorResult>(Constants.api + "/location/"
                + WebUtility.UrlEncode(queryString) + "?channelPartnerId=" + channelPartnerId + "&" + AppTypeConfig.getAppType(), ErrorHandleType.ToErrorBus);
        }

        private static readonly object lockObject = new object();
        /// <summary>
        /// Entries are added only after a fetch and parse succeed and are never removed, so every
        /// subscriber for a region gets the same list instance.
        /// </summary>
        private static readonly Dictionary<int, List<LocatorResult>> locatorResultCache = new Dictionary<int, List<LocatorResult>>();

        public static IObservable<List<LocatorResult>> GetLocationsFromRegion(int regionId)
        {
            return Observable.Create<List<LocatorResult>>(observer =>
            {
                try
                {
                    //SKY-1166: Cache on first request for more usage, call it once in the app
                    lock (lockObject)
                    {
                        // The lock is held across the network call, so concurrent subscriptions,
                        // even for other regions, wait instead of fetching the same region twice.
                        if (!locatorResultCache.ContainsKey(regionId))
                        {
                            // Each RegionLocatorResult is converted to a LocatorResult before
                            // caching, so the cache holds only the converted list.
                            List<LocatorResult> _resultsList = RestClient.GET(
                                    string.Format("{0}/location/byRegion/{1}?{2}",
                                        Constants.api, regionId, AppTypeConfig.getAppType()), CachingStrategy.NetworkOrFail)
                                .ParseListFromJsonArray<RegionLocatorResult>()
                                .Select(location => location.convertToLocatorResult()).ToList();
                            locatorResultCache.Add(regionId, _resultsList);
                        }

                        // Emits one value and never completes; on failure nothing is cached, the
                        // subscriber is told, and the next subscription tries again.
                        observer.OnNext(locatorResultCache[regionId]);
                    }
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }
                return Disposable.Empty;
            });
        }
    }
}
