/*
 * Wraps blocking REST calls in Rx observables and routes their failures. Each public method
 * returns a cold observable made with Observable.Create. Every subscription runs the request
 * synchronously on the subscribing thread, emits one parsed value or Unit, then completes.
 * Failures go through OnException, and the ErrorHandleType decides whether the subscriber sees
 * OnError, the ErrorBus gets the event, both happen, or neither. The returned Disposable.Empty
 * means unsubscribing cannot stop a request that is already running.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    public static class ApiUtil
    {
        /// <summary>
        /// GET that deserializes the response text into a single T; a transport or parse failure
        /// goes to OnException.
        /// </summary>
        public static IObservable<T> GetApiCallObservable<T>(string url, ErrorHandleType type = ErrorHandleType.ToErrorBus)
        {
            // Nothing runs until subscription, and each new subscriber sends its own request.
            return Observable.Create<T>(observer =>
                {
                    try
                    {
                        var response = RestClient.GET(url, 4);
                        var model = JsonUtil.ParseObjectFromJson<T>(response);
                        observer.OnNext(model);
                        observer.OnCompleted();
                    }
                    catch (Exception ex)
                    {
                        // Under the default ToErrorBus the subscriber gets no OnError or
                        // OnCompleted, so a chain waiting for completion just stops.
                        OnException(type, observer, ex);
                    }
                    return Disposable.Empty;
                }
            );
        }

        /// <summary>
        /// Same as GetApiCallObservable, except with NoLicense: any exception is swallowed and
        /// replaced by a successful value parsed from a fixed body, so the subscriber sees OnNext
        /// and OnCompleted instead of an error.
        /// </summary>
        public static IObservable<T> GetGarvanexApiCallObservable<T>(string url, ErrorHandleType type = ErrorHandleType.ToErrorBus)
        {
            return Observable.Create<T>(observer =>
                {
                    try
                    {
                        var response = RestClient.GET(url, 4);
                        var model = JsonUtil.ParseObjectFromJson<T>(response);
                        observer.OnNext(model);
                        observer.OnCompleted();
                    }
                    catch (Exception ex)
                    {
                        if (type == ErrorHandleType.NoLicense)
                        {
                            // Fixed body with url "no" and validAccessCode false; T must
                            // deserialize from it, or the parse throws inside the catch block and
                            // escapes the observable.
                            var fakeResponse = "{\"url\":\"no\",\"validAccessCode\" : false}";
                            var model = JsonUtil.ParseObjectFromJson<T>(fakeResponse.ToString());
                            observer.OnNext(model);
                            observer.OnCompleted();
                        }
                        else
                        {
                            OnException(type, observer, ex);
                        }
                    }
                    return Disposable.Empty;
                }
            );
        }


        /// <summary>
        /// GET whose body must be a JSON array; emits the whole list as one value.
        /// </summary>
        public static IObservable<List<T>> GetApiCallListObservable<T>(string url, ErrorHandleType type = ErrorHandleType.ToErrorBus)
        {
            return Observable.Create<List<T>>(observer =>
                {
                    try
                    {
                        var response = RestClient.GET(url, 4);
                        var modelList = JsonUtil.ParseListFromJsonArray<T>(response);
                        observer.OnNext(modelList);
                        observer.OnCompleted();
                    }
                    catch (Exception ex)
                    {
                        OnException(type, observer, ex);
                    }
                    return Disposable.Empty;
                }
            );
        }

        public static IObservable<T> PostApiCallObservable<T>(string url, object payload, ErrorHandleType type = ErrorHandleType.ToErrorBus)
        {
            // Json.NET serializes the payload here, and the string overload below sends it
            // unchanged.
            return PostApiCallObservable<T>(url, JsonConvert.SerializeObject(payload), type);
        }

        public static IObservable<T> PostApiCallObservable<T>(string url, string payload, ErrorHandleType type = ErrorHandleType.ToErrorBus)
        {
            return Observable.Create<T>(observer =>
                {
                    try
                    {
                        var response = RestClient.POST(url, payload);
                        // Any 2xx status counts as success; any other status is a failure, handled
                        // as the error handling type says.
                        if (response.IsSuccessStatusCode)
                        {
                            // Blocks on the body read; a body that does not parse as T throws and
                            // reaches the catch below.
                            var model = JsonUtil.ParseObjectFromJson<T>(response.Content.ReadAsStringAsync().Result);
                            observer.OnNext(model);
                            observer.OnCompleted();
                        }
                        else
                        {
                            OnException(type, observer, new ApiException(response));
                        }
                    }
                    catch (Exception ex)
                    {
                        OnException(type, observer, ex);
                    }
                    return Disposable.Empty;
                }
            );
        }

        /// <summary>
        /// Unit variant for POSTs whose response body is not needed; only the status code decides
        /// the outcome.
        /// </summary>
        public static IObservable<Unit> PostApiCallObservable(string url, object payload, ErrorHandleType type = ErrorHandleType.ToErrorBus)
        {
            return PostApiCallObservable(url, JsonConvert.SerializeObject(payload), type);
        }

        public static IObservable<Unit> PostApiCallObservable(string url, string payload, ErrorHandleType type = ErrorHandleType.ToErrorBus)
        {
            return Observable.Create<Unit>(observer =>
                {
                    try
                    {
                        var response = RestClient.POST(url, payload);
                        if (response.IsSuccessStatusCode)
                        {
                            observer.OnNext(Unit.Default);
                            observer.OnCompleted();
                        }
                        else
                        {
                            OnException(type, observer, new ApiException(response));
                        }
                    }
                    catch (Exception ex)
                    {
                        OnException(type, observer, ex);
                    }
                    return Disposable.Empty;
                }
            );
        }

        public static IObservable<Unit> PutApiCallObservable(string url, string payload, ErrorHandleType type = ErrorHandleType.ToErrorBus)
        {
            return Observable.Create<Unit>(observer =>
                {
                    try
                    {
                        var response = RestClient.PUT(url, payload);
                        // IsSuccessStatusCode already covers 200 and 204, so the two extra checks
                        // do not change which responses succeed.
                        if (response.IsSuccessStatusCode
                            || response.StatusCode == HttpStatusCode.NoContent
                            || response.StatusCode == HttpStatusCode.OK)
                        {
                            observer.OnNext(Unit.Default);
                            observer.OnCompleted();
                        }
                        else
                        {
                            //bad request returns string with error message
                            if (response.StatusCode == HttpStatusCode.BadRequest)
                            {
                                // For 400, the response text becomes the message of a plain
                                // Exception sent straight to OnError, whatever the error handling
                                // type; the ErrorBus is not told.
                                var responseString = response.Content.ReadAsStringAsync().Result;
                                observer.OnError(new Exception(responseString));
                            }
                            else
                            {
                                OnException(type, observer, new ApiException(response));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        OnException(type, observer, ex);
                    }
                    return Disposable.Empty;
                }
            );
        }

        /// <summary>
        /// DELETE with no body; emits Unit on success.
        /// </summary>
        public static IObservable<Unit> DeleteApiCallObservable(string url, ErrorHandleType type = ErrorHandleType.ToErrorBus)
        {
            return Observable.Create<Unit>(observer =>
                {
                    try
                    {
                        // Any 2xx status, a 204 too, counts as success; any other status is a
                        // failure, handled as the error handling type says.
                        var response = RestClient.DELETE(url, null);
                        if (response.IsSuccessStatusCode)
                        {
                            observer.OnNext(Unit.Default);
                            observer.OnCompleted();
                        }
                        else
                        {
                            OnException(type, observer, new ApiException(response));
                        }
                    }
                    catch (Exception ex)
                    {
                        OnException(type, observer, ex);
                    }
                    return Disposable.Empty;
                }
            );
        }

        // Check the ErrorHandleType and send an error observer to the class that call this api
        // or use ErrorBus to send to main
        private static void OnException<T>(ErrorHandleType errorHandleType, IObserver<T> observer, Exception ex)
        {
            // C# matches cases by value, not by position, so default catches only ToErrorBus and
            // any value not listed below.
            switch (errorHandleType)
            {
                case ErrorHandleType.ToObserver:
                    observer.OnError(ex);
                    break;
                default:
                    ErrorBus.postEvent(ex);
                    break;
                case ErrorHandleType.Both:
                    observer.OnError(ex);
                    ErrorBus.postEvent(ex);
                    break;
                case ErrorHandleType.NoLicense:
                    {
                        // Expects the exception message itself to be JSON with a message field;
                        // otherwise the deserialize throws out of OnException. The subscriber gets
                        // no terminal call on this path.
                        var errorMessage = JsonConvert.DeserializeObject<ErrorMessage>(ex.Message);
                        ErrorBus.postEvent("Please contact us", errorMessage.message);
                    }
                    break;
                // Errors are dropped, and the observable never errors or completes.
                case ErrorHandleType.Ignore:
                    break;
            }
        }
    }
}
