/*
 * Sends blocking HTTP GET and POST requests and returns the response body as a string. Every call
 * builds its own HttpClient, disposes it in a finally block, and logs the method and URL to the
 * console. A status outside the 2xx range throws NonSuccessApiException, whose message is the
 * response body. ThirdPartyApiUtil wraps these calls in observables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using DecoupledUtilities;

namespace DecoupledUtilities
{
    public static class ApiClient
    {
        /// <summary>
        /// When isGalraRo is true the request is sent as HTTP/1.1. When it is false this behaves
        /// exactly like the two-argument GET overload.
        /// </summary>
        public static string GET(bool isGalraRo, string url, Dictionary<string,string> headers) 
        {
            Console.WriteLine(string.Format("GET: {0}, header: {1}", url, headers));
            // A new client is created for each call and is never shared, so nothing carries over
            // between requests.
            var http = new HttpClient();
            try
            {
                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Get,
                    RequestUri = new Uri(url)
                };
                
                // This is a workaround to fix the HTTP_1_1_REQUIRED IOException
                if(isGalraRo)
				{
                    // Only Version differs from the request built above. The request is rebuilt
                    // before the headers are added, so no header is lost by the replacement.
                    request = new HttpRequestMessage
                    {
                        Method = HttpMethod.Get,
                        RequestUri = new Uri(url),
                        Version = new Version(1, 1),
                    };
				}

                // OrEmpty lets a null headers dictionary pass, which sends the request with no
                // extra headers.
                foreach (var header in headers.OrEmpty())
                {
                    request.Headers.Add(header.Key, header.Value);
                }

                // Blocking on .Result means transport failures reach the caller wrapped in an
                // AggregateException, not as the raw HttpRequestException.
                var response = http.SendAsync(request).Result;
                // The body is read before the status check, so the error path can pass the
                // server's body on as the exception message.
                var result = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                {
                    throw new NonSuccessApiException(response.StatusCode, result);
                }
                return result;
            }
            finally
            {
                http.Dispose();
            }
        }

        /// <summary>
        /// Same flow as the isGalraRo overload, always using the default protocol version.
        /// </summary>
        public static string GET(string url, Dictionary<string,string> headers)
        {
            Console.WriteLine(string.Format("GET: {0}, header: {1}", url, headers));
            var http = new HttpClient();
            try
            {
                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Get,
                    RequestUri = new Uri(url)
                };
                
                foreach (var header in headers.OrEmpty())
                {
                    request.Headers.Add(header.Key, header.Value);
                }

                var response = http.SendAsync(request).Result;
                var result = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                {
                    throw new NonSuccessApiException(response.StatusCode, result);
                }
                return result;
            }
            finally
            {
                http.Dispose();
            }
        }
        
        public static string GET(string url)
        {
            // A null headers dictionary is accepted because of OrEmpty.
            return GET(url, null);
        }
        
        public static string POST(string url, object payload)
        {
            // The payload's public properties become form fields, keyed by JsonProperty name when
            // one is present. A null payload yields a null form, which FormUrlEncodedContent
            // rejects with ArgumentNullException.
            var form = payload.ToDictionary();
            Console.WriteLine(string.Format("POST: {0}, header: {1}", url, form));
            var http = new HttpClient();
            try
            {
                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Post,
                    RequestUri = new Uri(url),
                    Content = new FormUrlEncodedContent(form)
                };
             
                var response = http.SendAsync(request).Result;
                var result = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                {
                    throw new NonSuccessApiException(response.StatusCode, result);
                }
                return result;
            }
            finally
            {
                http.Dispose();
            }
        }
    }
}
