/*
 * Asks the API whether an app version is still accepted for a channel. Subscribing performs a GET
 * on /app/{version}/check, deserialises the body into a VersionCheck and emits it, and any
 * exception is posted to ErrorBus.
 */
using DecoupledUtilities;
using System;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;
using System.Reactive.Disposables;

namespace Utilities.Api
{
    public static class ProductVersionApi
    {
        public static IObservable<VersionCheck> isVersionExpired(string version, string channelId)
        {
            return Observable.Create<VersionCheck>(observer =>
            {
                try
                {
                    // version is put into the path as given, so "2.1" requests /app/2.1/check.
                    var url = Constants.api + "/app/" + version + "/check?channelPartnerId=" + channelId + "&" + AppTypeConfig.getAppType();
                    var result = RestClient.GET(url, 4);
                    var versionCheck = JsonConvert.DeserializeObject<VersionCheck>(result);
                    observer.OnNext(versionCheck);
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
