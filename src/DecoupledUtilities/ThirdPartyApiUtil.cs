/*
 * Wraps the blocking ApiClient calls in cold observables built by ObservableUtil.Create. Each
 * subscription performs the HTTP request and JSON parse on the subscribing thread. Non-success
 * statuses, transport failures and parse errors reach subscribers as OnError. ApplySchedulers in
 * ObservableExtension moves the work off the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;

namespace DecoupledUtilities
{
    public static class ThirdPartyApiUtil
    {
        public static IObservable<T> GetApiCallObservable<T>(string url)
        {
            // Passes null headers, which ApiClient treats as none.
            return GetApiCallObservable<T>(url, null);
        }

        public static IObservable<T> GetApiCallObservable<T>(string url, Dictionary<string, string> headers)
        {
            return ObservableUtil.Create(() =>
            {
                return JsonUtil.ParseObjectFromJson<T>(ApiClient.GET(url, headers));
            });
        }

        public static IObservable<T> GetCouponApiCallObservable<T>(string url, Dictionary<string, string> headers)
        {
            return ObservableUtil.Create(() =>
            {
                // Passing true makes ApiClient send the request as HTTP/1.1.
                return JsonUtil.ParseObjectFromJson<T>(ApiClient.GET(true, url, headers));
            });
        }

        public static IObservable<List<T>> GetApiCallListObservable<T>(string url)
        {
            return ObservableUtil.Create(() =>
            {
                // Expects a JSON array body and sends no headers.
                return JsonUtil.ParseListFromJsonArray<T>(ApiClient.GET(url));
            });
        }

        public static IObservable<T> PostApiCallObservable<T>(string url, object payload)
        {
            return ObservableUtil.Create(() =>
            {
                // The payload goes out as form-encoded fields, and the response is parsed as JSON
                // into T.
                return JsonUtil.ParseObjectFromJson<T>(ApiClient.POST(url, payload));
            });
        }
    }
}
