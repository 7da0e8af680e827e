/*
 * Wraps the financial endpoints as observables. List and single-result lookups delegate to ApiUtil
 * with a URL built from Constants.api plus path segments. The token, giving-number and Stripe
 * transaction calls build a JSON body and POST it with RestClient. Those three run their request
 * synchronously inside Observable.Create when subscribed, so each subscription sends a new
 * request, and caught exceptions are posted to ErrorBus before being passed to the observer.
 */
using System;
using System.Reactive.Linq;
using System.Collections.Generic;

namespace Utilities
{
    public static class FinancialApi
    {
        /// <summary>
        /// Ends in an empty tk query parameter, so whatever is appended becomes its value.
        /// </summary>
        public const string TRANSACTION_URL_PREFIX = "https://give.donations.example/?tk=";

        /**
         * Needs to log in api
         */
        public static IObservable<List<AppealModel>> GetAppealsObservable(string channelId) {
            // The channel id is appended as a raw path segment.
            return ApiUtil.GetApiCallListObservable<AppealModel>(Constants.api + "/financials/appeal/getAll/" + channelId, ErrorHandleType.Both);
        }

        /**
        * Needs no log in api
        */
        public static IObservable<TransactionToken> GetTransactionToken(string userId, string profileId, 
            string channelId, string amount, string appealId, string siteId, string interval, string startDate, string isTransactionFeesIncluded, string refNumber) {
            // The POST blocks on .Result, and the body is deserialized whatever the HTTP status.
            // Because Disposable.Empty is returned, unsubscribing cannot cancel the request.
            return Observable.Create<TransactionToken>(observer => {
                try
                {
                    string url = Constants.api + "/financials/transaction/token";
                    // The body carries the session token from User.getToken() alongside the given
                    // ids, amount and schedule fields; the anonymous object's property names
                    // become the JSON keys.
                    var response = RestClient.POST(url, 
#pragma warning disable CS0618 // Type or member is obsolete
								Newtonsoft.Json.JsonConvert.SerializeObject(new
#pragma warning restore CS0618 // Type or member is obsolete
								{
									id = userId, profileId = profileId, token = User.getToken(), channelId = channelId, amount = amount, appealId = appealId, siteId = siteId, interval = interval, startDate = startDate, refNumber = refNumber, isTransactionFeesIncluded = isTransactionFeesIncluded
								})).Content.ReadAsStringAsync().Result;

                    observer.OnNext(Newtonsoft.Json.JsonConvert.DeserializeObject<TransactionToken>(response));
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }
                return System.Reactive.Disposables.Disposable.Empty;
            });
        }


        /**
         * Needs no log in api
         */
        public static IObservable<GivingReference> GetReferenceNumberObservable(string channelPartnerId, string userId, string userEmail)
        {
            // Like GetTransactionToken, the POST blocks and the response is deserialized without a
            // status check.
            return Observable.Create<GivingReference>(observer => {
                try
                {
                    string url = Constants.api + "/financials/users/fetch/givingNumber";
                    // Sends the user id, channel partner id and email under the JSON keys id,
                    // channelId and email.
                    var stringForJson = Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        id = userId,
                        channelId = channelPartnerId,
                        email = userEmail
                    });
                    var response = RestClient.POST(url, stringForJson).Content.ReadAsStringAsync().Result;

                    observer.OnNext(Newtonsoft.Json.JsonConvert.DeserializeObject<GivingReference>(response));
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }
                return System.Reactive.Disposables.Disposable.Empty;
            });
        }

        /**
         * Needs no login api
         */
        public static IObservable<System.Reactive.Unit> CreateStripeTransaction(string stripeTokenId, string userId, string channelId, string amount, string appealId,
            string siteId, string interval, string startDate, string customerPayTransactionFee, string customerName, string customerEmail, string commissionPercentage,
            string commissionAdditionalFees, string refNumber)
        {
            return Observable.Create<System.Reactive.Unit>(observer => {
                try
                {
                    string url = Constants.api + @"/financials/transaction";
                    var transactionToken = User.getToken();
                    var repeatCycle = interval;
                    var stripeCardToken = stripeTokenId;
                    var refNo = refNumber;
                    var emailBeneficiary = "";
                    var remark = "";
                    var pgwToken = "";
                    var currencyId = "1";
                    var transactionType = "0";
                    var stripePayment = "1";

                    // A null user id, name or email is sent as an empty string rather than a JSON
                    // null.
                    if (userId == null)
                        userId = "";
                    if (customerName == null)
                        customerName = "";
                    if (customerEmail == null)
                        customerEmail = "";

#pragma warning disable CS0618 // Type or member is obsolete
					// Several parameters are renamed in the body: interval becomes repeatCycle,
					// customerPayTransactionFee becomes processingFee, userId becomes customerId,
					// channelId becomes channelPartnerId and commissionPercentage becomes
					// commission. pgwToken, remarks and emailBeneficiary are always empty, and
					// currency, transactionType and stripePayment are fixed strings.
					var body = Newtonsoft.Json.JsonConvert.SerializeObject(new
#pragma warning restore CS0618 // Type or member is obsolete
					{
						pgwToken = pgwToken,
						amount = amount,
						siteId = siteId,
						appealId = appealId,
						processingFee = customerPayTransactionFee,
						repeatCycle = repeatCycle, startDate = startDate, emailBeneficiary = emailBeneficiary,
						customerId = userId, channelPartnerId = channelId, currency = currencyId, commission = commissionPercentage,
						commissionAdditionalFees = commissionAdditionalFees, transactionType = transactionType,
						stripeCardToken = stripeCardToken, remarks = remark, customerName = customerName, customerEmail = customerEmail,
						refNumber = refNo, stripePayment = stripePayment
					});
                    var apiResponse = RestClient.POST(url, body);

                    // Unlike the other two POST calls, this checks the status: only 200 OK emits
                    // Unit and completes. Any other status errors with the response body text as
                    // the message; since that is not a caught exception, it is not posted to
                    // ErrorBus.
                    if (apiResponse.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        observer.OnNext(System.Reactive.Unit.Default);
                        observer.OnCompleted();
                    }
                    else
                    {
                        observer.OnError(new Exception(apiResponse.Content.ReadAsStringAsync().Result));
                    }
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }
                return System.Reactive.Disposables.Disposable.Empty;
                       
            });
        }


        /**
         * Needs no login api
         */
        public static IObservable<List<TransactionModel>> GetRecentTransactionsObservable(string userId, string channelId)
        {
			// User and channel ids are concatenated into the path in that order, without encoding.
			return ApiUtil.GetApiCallListObservable<TransactionModel>(Constants.api + "/financials/summary/customer/recentTransactions/"+userId+"/"+channelId, ErrorHandleType.Both);
        }


        /**
         * Needs no login api
         */
        public static IObservable<List<TransactionModel>> GetRecurringTransactionObservable(string userId, string channelId)
        {
			// Same path layout as recent transactions, under upcomingTransactions.
			return ApiUtil.GetApiCallListObservable<TransactionModel>(Constants.api + "/financials/summary/customer/upcomingTransactions/"+userId+"/"+channelId, ErrorHandleType.Both);
        }


        public static IObservable<List<TransactionModel>> GetPastTransactionOfRecurringObservable(string subscriptionId)
        {
			// Lists past payments of one recurring subscription by its id.
			return ApiUtil.GetApiCallListObservable<TransactionModel>(Constants.api + "/financials/summary/customer/subscription/recentTransactions/" + subscriptionId, ErrorHandleType.Both);
        }

        public static IObservable<MessageModel> GetCancelDonationObservable(string subscriptionId)
        {
			// Returns one MessageModel rather than a list.
			return ApiUtil.GetApiCallObservable<MessageModel>(Constants.api + "/financials/transaction/cancel/" + subscriptionId, ErrorHandleType.Both);
        }
    }
}
