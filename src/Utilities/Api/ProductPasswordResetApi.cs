/*
 * Two password reset calls, each wrapped in an observable that makes its blocking request when
 * subscribed and ends with OnCompleted or OnError without emitting a value.
 * requestPasswordResetEmail asks the server by GET to send a reset email, and
 * resetPasswordWithCode posts the new password together with the security code. In both, a 401 is
 * handed only to the subscriber so the caller can react to it, while other failures are also
 * posted to ErrorBus.
 */
using DecoupledUtilities;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Newtonsoft.Json;
using System.Net.Http;

namespace Utilities.Api
{
    public static class ProductPasswordResetApi
    {
        /// <summary>
        /// Completes on success. A 401 ApiException reaches OnError; any other failure goes to
        /// ErrorBus and then to OnError.
        /// </summary>
        public static IObservable<Unit> requestPasswordResetEmail(string email, string channelId)
        {
            return Observable.Create<Unit>(observer =>
            {
                try
                {
                    // The email goes through Uri.EscapeDataString, so a+b@mail becomes
                    // a%2Bb%40mail and the '+' is not read as a space. channelId and the app type
                    // string are appended unchanged.
                    var uri = Constants.api + "/account/resetPassword?email=" + Uri.EscapeDataString(email) + "&channelPartnerId=" + channelId +
                        "&" + AppTypeConfig.getAppType();

                    // The response body is ignored, and reaching the next line means the request
                    // did not throw.
                    RestClient.GET(uri, 4);
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    // A 401 from this GET arrives as a thrown ApiException rather than as a
                    // returned status, which is why the status is checked in the catch block.
                    var apiException = e as ApiException;
                    if (apiException != null)
                    {
                        if (apiException.getStatusCode() == System.Net.HttpStatusCode.Unauthorized)
                        {
                            observer.OnError(e);
                        }
                        else
                        {
                            ErrorBus.postEvent(e);
                            observer.OnError(e);
                        }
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
        /// A success status completes the stream, and a 401 errors it with
        /// ApiUnauthorizedException. Any other status, or an exception, goes to ErrorBus and then
        /// to OnError.
        /// </summary>
        public static IObservable<Unit> resetPasswordWithCode(string email, string password, string securityCode)
        {
            return Observable.Create<Unit>(observer =>
            {
                try
                {
                    var url = Constants.api + "/account/resetPassword";
                    // Json.NET serialises this to {"email":...,"password":...,"securityCode":...},
                    // taking the property names from the anonymous type.
                    var body = new
                    {
                        email = email,
                        password = password,
                        securityCode = securityCode
                    };
                    var serialized = JsonConvert.SerializeObject(body);
                    var response = RestClient.POST(url, serialized);
                    // POST returns the response, so its status decides the outcome here rather
                    // than a catch block.
                    if (response.IsSuccessStatusCode)
                    {
                        observer.OnCompleted();
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        // This exception is not posted to ErrorBus, so the subscriber alone
                        // decides how to show an expired code.
                        ApiUnauthorizedException exception = new ApiUnauthorizedException("Security code is expired");

                        observer.OnError(exception);
                    }
                    else
                    {
                        var exception = new ApiException(response);
                        ErrorBus.postEvent(exception);
                        observer.OnError(exception);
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
