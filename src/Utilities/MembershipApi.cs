/*
 * Wraps two membership-number requests as observables: one sends an updated number, the other
 * checks the stored one. The check calls the server only when an account exists and either its
 * membership number is empty or its account-number record is absent or lacks app access; otherwise
 * it emits one Unit without a request. Status 404 and 406 from the check become observer errors,
 * while non-API exceptions are posted to the error bus.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    public static class MembershipApi
    {
        public static IObservable<Unit> UpdateMembershipNumber(string channelPartnerId, string userId, string membershipNo)
        {
            var url = Constants.api + "/users/membership-no";
            var member = new
            {
                userId = userId,
                membershipNo = membershipNo,
                channelPartnerId = channelPartnerId
            };
            
            string body = JsonConvert.SerializeObject(member);
            // The body carries the user, the number and the channel; errors from the PUT are
            // routed to the error bus instead of the subscriber.
            return ApiUtil.PutApiCallObservable(url, body, ErrorHandleType.ToErrorBus);
        }

        public static IObservable<Unit> CheckMembershipNumber(string channelPartnerId, string userId)
        {
            return Observable.Create<Unit>(observer =>
            {
                try
                {
                    var url = Constants.api + "/users/membership-no/check?userId=" + userId
                                            + "&channelPartnerId=" + channelPartnerId;
                    if (User.getAccount() != null)
                    {
                        if (string.IsNullOrEmpty(User.getAccount().membershipNo) || 
                                User.getAccountNumberModel() == null || !User.getAccountNumberModel().appAccess)
                        {
                            // ErrorHandleType.Throw makes a failed GET raise here, so the catch
                            // below can read the status code; if it throws, OnNext is skipped.
                            RestClient.GET(url, ErrorHandleType.Throw);
                        }
                    }
                    observer.OnNext(Unit.Default);
                }
                catch (Exception ex)
                {                   
                    if (ex is ApiException)
                    {
                        var apiEx = (ApiException)ex;
                        if((int)apiEx.getStatusCode() == 404)
                        {
                            observer.OnError(apiEx);
                        }
                        if ((int)apiEx.getStatusCode() == 406)
                        {
                            observer.OnError(apiEx);
                        }
                    }
                    else
                    {
                        ErrorBus.postEvent(ex);
                    }
                }
                return System.Reactive.Disposables.Disposable.Empty;
            });
        }
    }
}
