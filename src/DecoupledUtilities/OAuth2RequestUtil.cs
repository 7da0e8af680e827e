/*
 * Sends OAuth2-signed requests through Xamarin.Auth for a given Account. The private builders turn
 * a URL into a Uri and an object into a string dictionary via ToDictionary. The public async
 * methods send the request, dispose the response, and treat any status other than 200 OK as a
 * failure, including other 2xx codes such as 204. On failure they throw NonSuccessApiException
 * carrying the response text. On success the methods with a return value parse the text with
 * JsonUtil.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Auth;

namespace DecoupledUtilities
{
    public static class OAuth2RequestUtil
    {
        /// <summary>
        /// The parameters object's public properties are passed as the request's parameters.
        /// </summary>
        public static async Task<T> GetOAuth2RequestAsync<T>(string url, object parameters, Account account)
        {
            // The response is disposed when the block exits, whether it returned or threw.
            using (var response = await GetOAuth2Request(url, parameters, account).GetResponseAsync())
            {
                var statusCode = response.StatusCode;
                // The check is exact equality with 200, so 201 or 204 also throws.
                if (statusCode != HttpStatusCode.OK)
                {
                    throw new NonSuccessApiException(statusCode, response.GetResponseText());
                }
                
                return JsonUtil.ParseObjectFromJson<T>(response.GetResponseText());
            }

        }
        
        /// <summary>
        /// Takes a prebuilt request, for example from GetOAuth2Request, and expects the body to be
        /// a JSON array.
        /// </summary>
        public static async Task<List<T>> GetOAuth2RequestListAsync<T>(OAuth2Request request)
        {
            using (var response = await request.GetResponseAsync())
            {
                var statusCode = response.StatusCode;
                if (statusCode != HttpStatusCode.OK)
                {
                    throw new NonSuccessApiException(statusCode, response.GetResponseText());
                }

                return JsonUtil.ParseListFromJsonArray<T>(response.GetResponseText());
            }
        }

        /// <summary>
        /// Like PostOAuth2RequestAsync, but parses the 200 body into T.
        /// </summary>
        public static async Task<T> PostOAuth2RequestAsyncWithReturn<T>(string url, object body, Account account)
        {
            using (var response = await PostOAuth2Request(url, body, account).GetResponseAsync())
            {
                var statusCode = response.StatusCode;
                if (statusCode != HttpStatusCode.OK)
                {
                    throw new NonSuccessApiException(statusCode, response.GetResponseText());
                }

                return JsonUtil.ParseObjectFromJson<T>(response.GetResponseText());
            }
        }
        
        /// <summary>
        /// The response body is discarded on success.
        /// </summary>
        public static async Task PostOAuth2RequestAsync(string url, object body, Account account)
        {
            using (var response = await PostOAuth2Request(url, body, account).GetResponseAsync())
            {
                var statusCode = response.StatusCode;
                if (statusCode != HttpStatusCode.OK)
                {
                    throw new NonSuccessApiException(statusCode, response.GetResponseText());
                }
            }
        }
        
        public static async Task PutOAuth2RequestAsync(string url, object body, Account account)
        {
            using (var response = await PutOAuth2Request(url, body, account).GetResponseAsync())
            {
                var statusCode = response.StatusCode;
                if (statusCode != HttpStatusCode.OK)
                {
                    throw new NonSuccessApiException(statusCode, response.GetResponseText());
                }
            }
        }
        
        public static async Task DeleteOAuth2RequestAsync(string url, object body, Account account)
        {
            using (var response = await DeleteOAuth2Request(url, body, account).GetResponseAsync())
            {
                var statusCode = response.StatusCode;
                if (statusCode != HttpStatusCode.OK)
                {
                    throw new NonSuccessApiException(statusCode, response.GetResponseText());
                }
            }
        }

        /// <summary>
        /// Public so callers can build a GET request to pass to GetOAuth2RequestListAsync.
        /// </summary>
        public static OAuth2Request GetOAuth2Request(string url, object parameters, Account account)
        {
            // Throws UriFormatException for a relative or malformed URL before anything is sent.
            var urlPath = new Uri(url);
            var parameterDictionary = parameters.ToDictionary();
            return new OAuth2Request("GET", urlPath, parameterDictionary, account);
        }

        private static OAuth2Request PostOAuth2Request(string url, object body, Account account)
        {
            var urlPath = new Uri(url);
            // Keys follow JsonProperty names when present, so the body matches the JSON naming of
            // the source type.
            var bodyDictionary = body.ToDictionary();
            return new OAuth2Request("POST", urlPath, bodyDictionary, account);
        }
        
        private static OAuth2Request PutOAuth2Request(string url, object body, Account account)
        {
            var urlPath = new Uri(url);
            var bodyDictionary = body.ToDictionary();
            return new OAuth2Request("PUT", urlPath, bodyDictionary, account);
        }
        
        private static OAuth2Request DeleteOAuth2Request(string url, object body, Account account)
        {
            var urlPath = new Uri(url);
            var bodyDictionary = body.ToDictionary();
            return new OAuth2Request("DELETE", urlPath, bodyDictionary, account);
        }
    }
}
