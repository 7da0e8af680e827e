/*
 * Wraps the account calls of the API, adding the app type to every URL. Login makes its own POST
 * and then stores the returned account in User. It also sets the authentication header that later
 * requests send. Reading and updating the account go through ApiUtil.
 */
using System;
using System.Reactive;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
	public static class AccountApi
	{
		/// <summary>
		/// Logs in and keeps the account (token and user id) as the session's.
		/// </summary>
		public static IObservable<Unit> getLoginObservable(string email, string password, string channelId)
		{
			// The request is made inside the callback passed to ObservableUtil.CreateUnit, not
			// when this method returns.
			return ObservableUtil.CreateUnit(() =>
			{
				var response = RestClient.POST(Constants.api + "/login?" + AppTypeConfig.getAppType(), new { email, password, channelPartnerId = channelId });
				if (!response.IsSuccessStatusCode)
				{
					// A response that is not a success is thrown as an ApiException, which ends
					// the observable with an error; the stored account is left unchanged.
					throw new ApiException(response);
				}
				// The account is saved before the header is set, because User.getToken reads the
				// token from the saved account.
				User.setAccount(JsonUtil.ParseObjectFromJson<Account>(response.Content.ReadAsStringAsync().Result));
				RestClient.setAuthenticationTokenHeader(User.getToken());
			});
		}

		public static IObservable<AccountModel> getAccountInfo(string userId)
		{
			return ApiUtil.GetApiCallObservable<AccountModel>(Constants.api + "/account/" + userId + "?" + AppTypeConfig.getAppType());
		}

		public static IObservable<Unit> updateAccountInfo(AccountModel model)
		{
			// The account to update is chosen by the userId inside the model, and the whole model
			// is sent as the JSON body.
			return ApiUtil.PutApiCallObservable(Constants.api + "/account/" + model.userId + "?" + AppTypeConfig.getAppType(), JsonConvert.SerializeObject(model));
		}
	}
}
