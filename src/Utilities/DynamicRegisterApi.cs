/*
 * Registers a user against a channel partner and fetches the dynamic field definitions for the
 * registration form. Registration posts the serialized model and judges the outcome from the
 * status_code inside the response body rather than the HTTP status. The field fetch delegates to
 * ApiUtil's list GET with error bus handling.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Utilities
{
    public static class DynamicRegisterApi
    {
        public static IObservable<Unit> getRegisterObservable(DynamicRegisterModel model, string channelPartnerId)
        {
            string payload = JsonConvert.SerializeObject(model);

            return Observable.Create<Unit>(observer =>
                {
                    try
                    {
                        // The app type string is added after "?" exactly as returned, so it has to
                        // already be in query form.
                        var response = RestClient.POST(
                                           Constants.api + "/register/" + channelPartnerId + "?" + AppTypeConfig.getAppType(),
                                           payload);

                        // The HTTP status is never checked; a failing response whose body lacks a
                        // status_code of 400 or 403 still emits success.
                        var result = response.Content.ReadAsStringAsync().Result;
                        ErrorMessage errorMessage = JsonConvert.DeserializeObject<ErrorMessage>(result);
                        // A body lacking status_code counts as success; a null or non-JSON body
                        // throws and goes to the error bus and to OnError.
                        if (errorMessage.status_code == 400 || errorMessage.status_code == 403)
                        {
                            observer.OnError(new ApiForbiddenException(errorMessage.message));
                        }
                        else
                        {
                            observer.OnNext(Unit.Default);
                            observer.OnCompleted();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Unlike ApiUtil's handling, every exception here goes to both the error
                        // bus and the subscriber.
                        ErrorBus.postEvent(ex);
                        observer.OnError(ex);
                    }
                    return Disposable.Empty;
                }
            );
        }

        public static IObservable<List<RawDynamicRegisterField>> getDynamicFields(string channelId)
        {
            // Field definitions are filtered to one fixed attribute type id; a failure goes only
            // to the error bus, so the subscriber sees no error.
            return ApiUtil.GetApiCallListObservable<RawDynamicRegisterField>(Constants.api + "/attribute?channelId=" + channelId + "&attributeTypeId=5003",
                                                                             ErrorHandleType.ToErrorBus);
        }
    }


}
