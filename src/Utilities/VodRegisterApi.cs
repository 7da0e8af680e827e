/*
 * Wraps three registration calls as observables: posting a RegisterModel for a channel partner,
 * loading countries with their states, and loading the dynamic register fields of a channel. The
 * register and field calls do their blocking request when subscribed. The countries call is handed
 * to ApiUtil.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

using System.IO;

using DecoupledUtilities;

using System.Reactive.Disposables;
using System.Reactive.Subjects;

namespace Utilities
{
    public static class VodRegisterApi
    {
        public static IObservable<Unit> getRegisterObservable(RegisterModel model, string channelPartnerId)
        {
            // The model is serialized when this method is called, not on subscribe, so later edits
            // to the model do not reach the request.
            string data = JsonConvert.SerializeObject(model);
            return Observable.Create<Unit>((observer) =>
            {
                try
                {
                    string url = Constants.api + "/register/" + channelPartnerId + "?" + AppTypeConfig.getAppType();
                    // Reading Result blocks the subscribing thread until the response body has
                    // been read.
                    string result = RestClient.POST(url, data).Content.ReadAsStringAsync().Result;

                    ErrorMessage error = JsonConvert.DeserializeObject<ErrorMessage>(result);
                    // The body is read as an ErrorMessage whatever the outcome. Only status_code
                    // 403 fails, carrying the server's message. Every other body completes without
                    // emitting a Unit value.
                    if (error.status_code == 403)
                        observer.OnError(new ApiForbiddenException(error.message));
                    else
                        observer.OnCompleted();

                }
                catch (Exception ex)
                {
                    // Other failures, including an unparseable body, go to ErrorBus and then to
                    // OnError.
                    ErrorBus.postEvent(ex);
                    observer.OnError(ex);
                }

                return Disposable.Empty;
            });
        }

        public static IObservable<List<Country>> getCountriesObservable()
        {
            return ApiUtil.GetApiCallListObservable<Country>(Constants.api + "/countries?include=states&" + AppTypeConfig.getAppType(), ErrorHandleType.ToErrorBus);
        }

        public static IObservable<List<RawDynamicRegisterField>> getDynamicFields(string channelId)
        {
            string url = Constants.api + "/attribute?channelId=" + channelId + "&attributeTypeId=8003&" + AppTypeConfig.getAppType();

            return Observable.Create<List<RawDynamicRegisterField>>((observer) =>
            {
                try
                {
                    List<RawDynamicRegisterField> result = JsonUtil.ParseListFromJsonArray<RawDynamicRegisterField>(RestClient.GET(url, 4));
                    observer.OnNext(result);
                    observer.OnCompleted();
                }
                catch (Exception ex)
                {
                    // Only the message is kept, so the original exception type and stack are lost.
                    // Unlike the register call, this path does not post to ErrorBus.
                    observer.OnError(new Exception(ex.Message));
                }

                return Disposable.Empty;
            });
        }
    }
}
