/*
 * Wraps the video and audio episode-asset requests as cold observables. Each public method calls a
 * private Observable.Create wrapper that builds a URL with ApiUrlUtil, performs RestClient.GET and
 * parses the JSON into a network model, then maps that model with VideoAssetMapper or
 * AudioAssetMapper. The work runs synchronously when an observer subscribes, and every
 * subscription repeats the request. A successful fetch emits one value and then completes. A
 * failure reaches the subscriber as an error, and errors other than 401 or 403 are also posted to
 * ErrorBus.
 */
using System;
using DecoupledUtilities;
using System.Reactive.Linq;
using System.Reactive.Disposables;

namespace Utilities
{
    public static class AvAssetApi
    {
        /// <summary>
        /// Fetches videoAsset from server. 
        /// </summary>
        /// <returns>The vod video asset.</returns>
        /// <param name="isAndroid">If set to <c>true</c> is android.</param>
        /// <param name="osVersion">Os version.</param>
        /// <param name="channelId">Channel identifier.</param>
        /// <param name="profileId">Profile identifier.</param>
        /// <param name="episodeId">Episode identifier.</param>
        public static IObservable<VideoAsset> GetVodVideoAsset(
            bool isAndroid,
            string osVersion, 
            string channelId, 
            string profileId, 
            string episodeId,
            string firebaseToken = null)
        {
            // The mapper runs only when the fetch succeeds; an error from the network observable
            // passes through Select unchanged to the subscriber.
            return GetVodVideoAssetNetwork(isAndroid, osVersion, channelId, profileId, episodeId, firebaseToken)
                .Select(VideoAssetMapper.NetworkToVideoAsset);
        }

        /// <summary>
        /// The parameter order here differs from GetVodVideoAsset: episodeId comes first and
        /// isAndroid fourth, and there is no firebaseToken. Positional call sites therefore can't
        /// be copied between the two methods.
        /// </summary>
        public static IObservable<AudioAsset> GetVodAudioAsset(
            String episodeId,
            String channelId,
            String profileId,
            Boolean isAndroid,
            String osVersion
        )
        {
            // Reorders the arguments to match the private network method, whose parameter order
            // follows the video path.
            return GetVodAudioAssetNetwork(isAndroid, osVersion, channelId, profileId, episodeId)
                .Select(AudioAssetMapper.NetworkToAudioAsset);
        }

        private static IObservable<VideoAssetNetwork> GetVodVideoAssetNetwork(
            bool isAndroid, 
            string osVersion, 
            string channelId, 
            string profileId, 
            string episodeId,
            string firebaseToken)
        {
            // The HTTP call waits until subscription, and because the lambda blocks until the
            // fetch returns, Subscribe itself blocks. Returning Disposable.Empty means disposing
            // the subscription cannot stop a request that is already running.
            return Observable.Create<VideoAssetNetwork>(observer =>
                {
                    try
                    {
                        VideoAssetNetwork videoAssetNetwork = FetchVodVideoAssetNetwork(isAndroid, osVersion, channelId, profileId, episodeId, firebaseToken);
                        observer.OnNext(videoAssetNetwork);
                        observer.OnCompleted();
                    }
                    catch (Exception e)
                    {
                        // 401 and 403 go to the subscriber alone, which lets callers react to lost
                        // authorization. Any other exception is posted to ErrorBus as well.
                        var apiException = e as ApiException;
                        // The `as` cast gives null for any exception that is not an ApiException,
                        // so such errors always take the else branch and reach ErrorBus.
                        if (apiException != null && ((apiException.getStatusCode() == System.Net.HttpStatusCode.Unauthorized)
                            || (apiException.getStatusCode() == System.Net.HttpStatusCode.Forbidden)))
                        {
                            observer.OnError(apiException);
                        }
                        else
                        {
                            ErrorBus.postEvent(e);
                            observer.OnError(e);
                        }

                    }
                    return Disposable.Empty;
                });
        }

        /// <summary>
        /// Follows the same pattern as the video network method, but takes no firebaseToken
        /// parameter.
        /// </summary>
        private static IObservable<AudioAssetNetwork> GetVodAudioAssetNetwork(Boolean isAndroid, String osVersion, String channelId, String profileId, String episodeId)
        {
            return Observable.Create<AudioAssetNetwork>(observer =>
                {
                    try
                    {
                        var audioAssetNetwork = fetchMiniMediaAudioAssetNetwork(isAndroid, osVersion, channelId, profileId, episodeId);
                        observer.OnNext(audioAssetNetwork);
                        observer.OnCompleted();
                    }
                    catch (Exception e)
                    {
                        // This is the same split as the video path: authorization failures go to
                        // the subscriber alone and everything else to ErrorBus and the subscriber.
                        var apiException = e as ApiException;
                        if (apiException != null && ((apiException.getStatusCode() == System.Net.HttpStatusCode.Unauthorized)
                            || (apiException.getStatusCode() == System.Net.HttpStatusCode.Forbidden)))
                        {
                            observer.OnError(apiException);
                        }
                        else
                        {
                            ErrorBus.postEvent(e);
                            observer.OnError(e);
                        }
                    }
                   return Disposable.Empty;
                  
                });
        }

        /// <summary>
        /// Any exception thrown while building the URL, performing the GET or parsing the body
        /// propagates to the catch in GetVodVideoAssetNetwork. The value 4 is passed as-is, the
        /// same as in the audio fetch.
        /// </summary>
        private static VideoAssetNetwork FetchVodVideoAssetNetwork(
            bool isAndroid, 
            string osVersion, 
            string channelId, 
            string profileId, 
            string episodeId,
            string firebaseToken)
        {
            return JsonUtil.ParseObjectFromJson<VideoAssetNetwork>(
                RestClient.GET(ApiUrlUtil.VideoAssetUrl(isAndroid, osVersion, channelId, profileId, episodeId, firebaseToken), 4)
            );
        }

        /// <summary>
        /// Passes null where the video fetch passes firebaseToken, so audio asset URLs are always
        /// built without a token.
        /// </summary>
        private static AudioAssetNetwork fetchMiniMediaAudioAssetNetwork(
            Boolean isAndroid, 
            String osVersion, 
            String channelId, 
            String profileId, 
            String episodeId)
        {
            return JsonUtil.ParseObjectFromJson<AudioAssetNetwork>(
                RestClient.GET(ApiUrlUtil.AudioAssetUrl(isAndroid, osVersion, channelId, profileId, episodeId, null), 4)
            );
        }
    }
}
