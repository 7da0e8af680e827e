/*
 * Wraps playback endpoints: the device limit check, DRM stream heartbeats, and saving or clearing
 * a profile's resume position for an entitlement. Heartbeat and position deletion make a blocking
 * request when subscribed and signal success only by completing, never by emitting a value. Any
 * other status leaves the sequence with no terminal notification. Saving a position goes through
 * ApiUtil with errors ignored.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    public static class PlayerApi
    {
        public static IObservable<deviceLimit.deviceLimitFields> getDeviceLimitObservable(string sessionId)
        {
            return ApiUtil.GetApiCallObservable<deviceLimit.deviceLimitFields>(Constants.api + "/play/check?sessionId=" + sessionId + "&" + AppTypeConfig.getAppType());
        }

        public static IObservable<Unit> getHeartbeatObservable(bool start, string drmSessionId)
        {
            return Observable.Create<Unit>(observer =>
            {
                try
                {
                    // The same call starts or stops the stream's heartbeat depending on start;
                    // only 200 and 204 count as success.
                    var response = heartbeat(start, drmSessionId);          
                    if (response.StatusCode == System.Net.HttpStatusCode.NoContent || response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        observer.OnCompleted();
                    }
                }
                catch (Exception e)
                {
                    // A failure is posted to the error bus and not passed on, so the subscriber
                    // sees neither an error nor a completion.
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }

        public static IObservable<Unit> getUpdateTimerObservable(string profileId, string entitlementId, int time, string episodeId = null)
        {
            // The shorthand members serialize under their variable names, so the body holds
            // position, profileId, entitlementId and translationId; with Newtonsoft's default
            // settings a null episodeId is sent as JSON null.
            var body = JsonConvert.SerializeObject(new
                        {
                            position = time,
                            profileId,
                            entitlementId,
                            translationId = episodeId
                        });
            
            return ApiUtil.PostApiCallObservable(Constants.api + "/profiles/entitlements/position?" + AppTypeConfig.getAppType(), body, ErrorHandleType.Ignore);
        }

        public static IObservable<Unit> getDeleteTimerObservable(string profileId, string entitlementId, string episodeId = null)
        {
            return Observable.Create<Unit>(observer =>
            {
                // Only a 200 response completes the sequence; any other status leaves it open with
                // nothing emitted.
                var response = deleteTimer(profileId, entitlementId, episodeId);
                if(response.StatusCode == HttpStatusCode.OK)
                {
                    observer.OnCompleted();
                }
                return Disposable.Empty;
            });
        }

        static HttpResponseMessage heartbeat(bool start, string drmSessionId)
        {
            // Start and stop differ only in the path suffix; both PUT a body holding just the DRM
            // session id.
            var api = start ? Constants.api + "/drm/streams/heartbeat?" + AppTypeConfig.getAppType() : Constants.api + "/drm/streams/heartbeat/stop?" + AppTypeConfig.getAppType();
            var body = JsonConvert.SerializeObject(new
                        {
                            drmSessionId
                        });
            return RestClient.PUT(api, body);
        }

        static HttpResponseMessage deleteTimer(string profileId, string entitlementId, string episodeId = null)
        {
            // Position 0 and the translation id go in the body, while the profile and entitlement
            // ids are path segments.
            var body = JsonConvert.SerializeObject(new
                        {
                            position = 0,
                            translationId = episodeId
                        });
            
            return RestClient.DELETE(Constants.api + "/profiles/" + profileId + "/entitlements/" + entitlementId + "/position?" + AppTypeConfig.getAppType(), body);
        }
    }
}
