/*
 * Fetches one channel's network description from the API as an observable and keeps every fetched
 * result in a static in-memory cache keyed by channel id. Later subscriptions for the same id emit
 * the stored object without a request. The work runs when an observer subscribes, not when
 * getChannelDataObs is called, and getChannelData does the request and the JSON parse. A 404 from
 * the API is posted to ErrorBus with a fixed message and then errored to the subscriber, and other
 * exceptions are posted to ErrorBus.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DecoupledUtilities;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Reactive;

namespace Utilities.Api
{
    public static class ProductChannelApi
    {
        /// <summary>
        /// Lives for the whole process and is only ever added to, so a cached channel is not
        /// fetched again.
        /// </summary>
        static Dictionary<string, ProductChannelNetwork> channelDataCache;

        static ProductChannelApi()
        {
            channelDataCache = new Dictionary<string, ProductChannelNetwork>();
        }

        public static IObservable<ProductChannelNetwork> getChannelDataObs(string channelId)
        {
            return Observable.Create<ProductChannelNetwork>(observer =>
            {
                try
                {
                    // A hit emits the cached object and skips the network. A miss fetches, stores,
                    // then emits, so a fetch that throws stores nothing, because the exception
                    // leaves before the assignment.
                    if (channelDataCache.ContainsKey(channelId))
                    {
                        observer.OnNext(channelDataCache[channelId]);
                    }
                    else
                    {
                        var cn = getChannelData(channelId);
                        channelDataCache[channelId] = cn;
                        observer.OnNext(cn);
                    }

                    observer.OnCompleted();
                }
                catch (ArgumentException) { }
                catch (Exception e)
                {
                    var ae = e as ApiException;
                    if (ae != null)
                    {
                        if (ae.getStatusCode() == System.Net.HttpStatusCode.NotFound)
                        {
                            var message = "Sorry, your organisation has deleted this app. You can remove it from your device.";
                            ErrorBus.postEvent("Channel unavailable", message);
                            observer.OnError(ae);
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
                // All work has finished by this point, so disposing the subscription has nothing
                // to cancel.
                return Disposable.Empty;
            });
        }

        static ProductChannelNetwork getChannelData(string channelId)
        {
            // For channel id 42 this requests /channels/42?<app type>&include=contactInformation,
            // with the app type string inserted into the query as returned.
            string url = Constants.api + "/channels/" + channelId + "?" + AppTypeConfig.getAppType() + "&include=contactInformation";
            string channelNetwork = RestClient.GET(url, 4);

            return JsonConvert.DeserializeObject<ProductChannelNetwork>(channelNetwork);
        }
    }
}
