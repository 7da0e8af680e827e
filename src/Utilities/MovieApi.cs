/*
 * Fetches a movie's season record once per id and profile id and serves later subscriptions from a
 * static dictionary guarded by a lock. The fetch runs synchronously inside the subscription, and
 * failures are both posted to the error bus and passed to the subscriber.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
    public static class MovieApi
    {
        /// <summary>
        /// Keyed by id and profile id, so each profile gets the data fetched for it.
        /// </summary>
        static Dictionary<string, MovieNetwork> movieTranslationCache;

        static MovieApi()
        {
            movieTranslationCache = new Dictionary<string, MovieNetwork>();
        }

        public static IObservable<MovieNetwork> GetMovieObservable(string id, string profileId = null)
        {
            return Observable.Create<MovieNetwork>(observer =>
            {
                try
                {
                    // Null and empty profile ids both give the key "id/", e.g. "m1/", which
                    // matches GetMovieTranslation omitting profileId in both cases.
                    var key = id + "/" + profileId;
                    lock (movieTranslationCache)
                    {
                        if (!movieTranslationCache.ContainsKey(key))
                        {
                            var data = GetMovieTranslation(id, profileId);
                            // Whatever the parser returns, null included, is cached and replayed
                            // to later subscribers; a fetch that throws caches nothing.
                            movieTranslationCache.Add(key, data);
                        }
                        observer.OnNext(movieTranslationCache[key]);
                    }
                    observer.OnCompleted();
                }
                catch (System.ArgumentException e) { observer.OnError(e); }
                catch (System.Exception e)
                {
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }
                return Disposable.Empty;
            });
        }

        static MovieNetwork GetMovieTranslation(string id, string profileId = null)
        {
            var api = Constants.api + "/season/" + id + "?" + AppTypeConfig.getAppType();
            if (!string.IsNullOrEmpty(profileId))
            {
                api += "&profileId=" + profileId;
            }
            return JsonUtil.ParseObjectFromJson<MovieNetwork>(RestClient.GET(api, RetryAttempt.Once));
        }
    }
}
