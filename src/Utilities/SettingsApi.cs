/*
 * Wraps account settings calls: updating and reading the quality preference, resetting a user's
 * devices and deleting a user. The update, reset and delete wrappers make a blocking request when
 * subscribed and emit only on a 200 response. Other statuses leave the sequence with no
 * notification, and exceptions go to the error bus without reaching the subscriber.
 */
using System;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Utilities
{
    public static class SettingsApi
    {
        public static IObservable<Unit> getQualityUpdateObservable(string userId, int qualityPreference)
        {
            return Observable.Create<Unit>(observer =>
            {
                try
                {
                    // The preference travels as a query parameter, and the PATCH has no body.
                    if (updateQualityPreference(userId, qualityPreference).StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    }
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }

        public static IObservable<ErrorMessage> getDeviceResetObservable(string userId)
        {
            return Observable.Create<ErrorMessage>(observer =>
            {
                try
                {
                    var response = resetUserDevices(userId);
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // .Result blocks the subscribing thread until the body is read; the 200
                        // response body is deserialized as an ErrorMessage and emitted as the
                        // result.
                        var content = response.Content.ReadAsStringAsync().Result;
                        observer.OnNext(JsonConvert.DeserializeObject<ErrorMessage>(content));
                        observer.OnCompleted();
                    }
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }

        public static IObservable<ErrorMessage> getDeleteUserObservable(string userId)
        {
            return Observable.Create<ErrorMessage>(observer =>
            {
                try
                {
                    var response = deleteUser(userId);
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The 200 body is read the same way as in the device reset call.
                        var content = response.Content.ReadAsStringAsync().Result;
                        observer.OnNext(JsonConvert.DeserializeObject<ErrorMessage>(content));
                        observer.OnCompleted();
                    }
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }

        public static IObservable<QualityPreference> getCurrentQualityPrefObservable(string profileId)
        {
            return ApiUtil.GetApiCallObservable<QualityPreference>(Constants.api + "/account/preferQuality?profileId=" + profileId + "&" + AppTypeConfig.getAppType());
        }

        static HttpResponseMessage updateQualityPreference(string userId, int qualityPreference)
        {
            var quality = qualityPreference.ToString();
            // The preference is sent as its decimal string, e.g. 2 becomes "qualityPreference=2".
            return RestClient.PATCH(Constants.api + "/account/qualityPreferences/update?userId=" + userId + "&qualityPreference=" + quality + "&" + AppTypeConfig.getAppType(), null);
        }

        static HttpResponseMessage resetUserDevices(string userId)
        {
            // The user id goes in the query string, and the DELETE has no body.
            return RestClient.DELETE(Constants.api + "/account/resetDevices?userId=" + userId + "&" + AppTypeConfig.getAppType(), null);
        }

        static HttpResponseMessage deleteUser(string userId)
        {
            var api = Constants.api + "/users/" + userId;
            // The current token from User.getToken is sent in the DELETE body, and the user id
            // goes in the path.
            var body = JsonConvert.SerializeObject(new
                        {
                            token = User.getToken()
                        });
            return RestClient.DELETE(api, body);
        }
    }
}
