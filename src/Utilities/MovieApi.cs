using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
    /// <summary>
    /// Movies are read through the season endpoint and cached by id.
    /// </summary>
    public static class MovieApi
    {
        /// <summary>
        /// The cache key is the id alone, so whichever profile fetched first decides the data every
        /// later profile sees.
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
                    if (!movieTranslationCache.ContainsKey(id))
                    {
                        var data = GetMovieTranslation(id, profileId);
                        // Checked again after the fetch so a concurrent caller's entry is kept
                        // rather than making Add throw.
                        if (!movieTranslationCache.ContainsKey(id))
                        {
                            movieTranslationCache.Add(id, data);
                        }
                    }
                    observer.OnNext(movieTranslationCache[id]);
                    observer.OnCompleted();
                }
                catch (System.ArgumentException) { }
                catch (System.Exception e)
                {
                    ErrorBus.postEvent(e);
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
