/*
 * Redeems a voucher code by posting the profile, code and partner id as JSON, and turns the reply
 * into a one-shot observable.
 */
namespace Utilities
{
	using System;
	using System.Reactive;
	using System.Reactive.Linq;
	using System.Reactive.Disposables;
	using System.Net.Http;
	using Newtonsoft.Json;

	public class VoucherApi
    {
		public const string TYPE_TITLE = "title";
		public const string TYPE_CREDIT = "money";

		public static IObservable<VoucherResponseModel> getVoucherRedeemObservable(string profileId, string voucherCode, string channelPartnerId)
		{
			return Observable.Create<VoucherResponseModel>(observer => {
				try {
					// The request runs synchronously inside Observable.Create, blocking on Result,
					// so it executes on the subscribing thread each time the observable is
					// subscribed.
					HttpResponseMessage response = sendRedeemCode(profileId, voucherCode, channelPartnerId);
					string jsonStr = response.Content.ReadAsStringAsync().Result;
					var status = response.StatusCode;

					// OK emits the parsed model and then completes; Forbidden emits an error
					// carrying the body's message; any other status completes with no value.
					if (status == System.Net.HttpStatusCode.OK)
					{
						VoucherResponseModel model = JsonConvert.DeserializeObject<VoucherResponseModel>(jsonStr);
						observer.OnNext(model);
					}
					else if (status == System.Net.HttpStatusCode.Forbidden)
					{
						ErrorMessage errObj = JsonConvert.DeserializeObject<ErrorMessage>(jsonStr);
						observer.OnError(new Exception(errObj.message));
					}

					observer.OnCompleted();
				}
				catch (Exception e) {
					ErrorBus.postEvent (e);
				}

				return Disposable.Empty;
			});
		}

		private static HttpResponseMessage sendRedeemCode(string profileId, string voucherCode, string channelPartnerId)
		{
			var body = JsonConvert.SerializeObject(new {
				profileId = profileId,
				voucherCode = voucherCode,
				channelPartnerId = channelPartnerId
			});
			return RestClient.POST(Constants.api + "/vouchers/redeem?" + AppTypeConfig.getAppType(), body);
		}

		public class VoucherResponseModel
		{
			public string voucherType;
			public string message;
		}
	}
}
