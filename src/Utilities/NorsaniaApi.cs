/*
 * Builds OAuth2 requests against a Norsania server, one to refresh a token and one to read a
 * person record. FetchPerson wraps the request in NorsaniaUtil.CheckTokenBeforeTask. The account
 * is read from the store inside the lambda, so it is taken only when that task is invoked.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using DecoupledUtilities;
using Xamarin.Auth;

namespace Utilities
{
    public static class NorsaniaApi
    {
        /// <summary>
        /// The refresh token comes from the account's stored properties, and the client id and
        /// secret come from the preference helper. The form is posted to baseUrl plus the token
        /// path and signed with the same account.
        /// </summary>
        public static OAuth2Request getRefreshTokenRequest(Xamarin.Auth.Account acc, string baseUrl, IPreferenceHelper helper)
        {
            Dictionary<string, string> getTokenParams = new System.Collections.Generic.Dictionary<string, string>();
            getTokenParams.Add("refresh_token", acc.Properties["refresh_token"]);
            getTokenParams.Add("client_id", helper.getClientId());
            getTokenParams.Add("client_secret", helper.getClientSecret());
            getTokenParams.Add("grant_type", "refresh_token");
            string postUrl = baseUrl + "/apiv2/oauth2/token";
            OAuth2Request refreshTokenRequest = new OAuth2Request(HttpMethod.Post.Method, new Uri(postUrl), getTokenParams, acc);
            return refreshTokenRequest;
        }

        public static async Task<NorsaniaPersonItem> FetchPerson(NorsaniaAccountStoreInterface accountStore, IPreferenceHelper prefHelper, string baseUrl, string personId)
        {
            return await NorsaniaUtil.CheckTokenBeforeTask(baseUrl, accountStore, prefHelper,
                () => FetchPersonOnly(accountStore.GetAccount(), baseUrl, personId)
            );
        }

        private static async Task<NorsaniaPersonItem> FetchPersonOnly(Xamarin.Auth.Account account, string baseUrl, string personId)
        {
            try
            {
                if (baseUrl.IsNullOrEmpty() || personId.IsNullOrEmpty())
                {
                    throw new NonSuccessApiException(HttpStatusCode.BadRequest, "base url or person id is empty");
                }

                var url = baseUrl + "/apiv2/people/item/" + personId;
                return await OAuth2RequestUtil.GetOAuth2RequestAsync<NorsaniaPersonItem>(url, null, account);
            }
            catch (Exception error)
            {
                ErrorBus.PostThirdPartyError(error);
            }

            return null;
        }
    }
}
