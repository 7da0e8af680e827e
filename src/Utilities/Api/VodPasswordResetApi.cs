/*
 * Asks the API to send a password-reset email for an address and channel, wrapping the request in
 * a cold observable.
 */
using Utilities;
using System;
using Newtonsoft.Json;
using System.Reactive.Disposables;
using Newtonsoft.Json.Linq;
using System.Reactive.Linq;
using System.Reactive;

namespace Utilities.Api	
{
    public static class VodPasswordResetApi
    {
        public static IObservable<Unit> requestPasswordResetEmail(string email, string channelId)
        {
            return Observable.Create<Unit>(observer =>
            {
                try
                {
                    // The response body is ignored. Success is signalled by completion alone, with
                    // no OnNext, and failures go only to ErrorBus.
                    RestClient.GET(Constants.api + "/passwordReset?email=" + Uri.EscapeDataString(email) + "&channelPartnerId=" + channelId + "&" + AppTypeConfig.getAppType());
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }

                return Disposable.Empty;
            });
        }
    }
}
