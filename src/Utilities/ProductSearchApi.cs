/*
 * Runs a product search for one channel when subscribed. It builds the query URL, fetches it with
 * a blocking GET, deserializes the JSON into a GbProductSearchResult and emits that single value
 * before completing.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

using System.IO;

using System.Reactive.Disposables;
using System.Reactive.Subjects;

namespace Utilities
{
    public class ProductSearchApi
    {
        public static IObservable<GbProductSearchResult> getProductSearchResults(string channelId, string keyword)
        {
            return Observable.Create<GbProductSearchResult>((observer) =>
            {
                
                // A failure goes to ErrorBus and then to OnError.
                try
                {
                    // A null keyword becomes an empty string before escaping, because
                    // Uri.EscapeDataString throws on null.
                    string url = Constants.api + "/product/search?" + AppTypeConfig.getAppType() + "&keyword=" + Uri.EscapeDataString(keyword ?? "") + "&channelId=" + channelId;
                    string data = RestClient.GET(url, 4);                    
                    GbProductSearchResult result = JsonConvert.DeserializeObject<GbProductSearchResult>(data);

                    observer.OnNext(result);
                    observer.OnCompleted();
                }
                catch (Exception ex)
                {
                    ErrorBus.postEvent(ex);
                    observer.OnError(ex);
                }
                
                // The request has already finished by this point, so disposing the subscription
                // has nothing to cancel.
                return Disposable.Empty;
            });
        }

    }
}
