/*
 * Wraps the app's HTTP calls in static methods that share one bearer-token header set. Reads go
 * through ApiClient.GET, with optional retries. A non-success status becomes an ApiException once
 * the status is below 500 or the retries are used up. Writes send a given or JSON body on one
 * shared HttpClient and return the response without checking its status. Calls made before
 * setAuthenticationTokenHeader carry no token.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Text;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
	public enum RetryAttempt
	{
		Once = 1
	}

	public enum CachingStrategy
	{
		NetworkOrFail
	}

	/// <summary>
	/// The app's own API client. GET returns the body and throws ApiException on a non-success
	/// status; writes return the response for the caller to inspect.
	/// </summary>
	public static class RestClient
	{
		static readonly HttpClient client = new HttpClient();
		static Dictionary<string, string> headers;

		public static void setAuthenticationTokenHeader(string token)
		{
			// Replaces the whole dictionary, so each call drops any header set before.
			headers = new Dictionary<string, string> { ["Authorization"] = "Bearer " + token };
		}

		public static string GET(string url)
		{
			return GET(url, 0);
		}

		public static string GET(string url, RetryAttempt retries)
		{
			// Once is 1, so up to two attempts are made.
			return GET(url, (int)retries);
		}

		public static string GET(string url, CachingStrategy strategy)
		{
			return GET(url, 0);
		}

		// ErrorHandleType.Throw: failures reach the caller as exceptions.
		public static string GET(string url, ErrorHandleType errors)
		{
			return GET(url, 0);
		}

		/// <summary>
		/// Retries a failed connection or a server error (5xx) up to the given number of times.
		/// </summary>
		public static string GET(string url, int retries)
		{
			// With retries 2, attempts 0, 1 and 2 run. A 503 on attempt 0 or 1 falls to the empty
			// catch and loops, while on attempt 2 it becomes an ApiException. A 404 throws at
			// once.
			for (var attempt = 0; ; attempt++)
			{
				try
				{
					return ApiClient.GET(url, headers);
				}
				catch (NonSuccessApiException e) when ((int)e.StatusCode < 500 || attempt >= retries)
				{
					throw new ApiException(new HttpResponseMessage(e.StatusCode) { Content = new StringContent(e.Message) });
				}
				catch (AggregateException e) when (attempt >= retries)
				{
					// Rethrows the inner exception with its stack trace kept, not the
					// AggregateException wrapper.
					ExceptionDispatchInfo.Throw(e.InnerException);
				}
				catch (Exception) when (attempt < retries)
				{
				}
			}
		}

		public static HttpResponseMessage POST(string url, object body)
		{
			return send(HttpMethod.Post, url, body);
		}

		public static HttpResponseMessage PUT(string url, object body)
		{
			return send(HttpMethod.Put, url, body);
		}

		public static HttpResponseMessage DELETE(string url, object body)
		{
			return send(HttpMethod.Delete, url, body);
		}

		public static HttpResponseMessage PATCH(string url, object body)
		{
			return send(HttpMethod.Patch, url, body);
		}

		static HttpResponseMessage send(HttpMethod method, string url, object body)
		{
			Console.WriteLine(method + ": " + url);
			// HttpContent is sent as given, and a string is sent as the JSON text itself. Any
			// other object is serialized with Newtonsoft, and null sends no body.
			var request = new HttpRequestMessage(method, url)
			{
				Content = body as HttpContent ?? (body == null ? null : new StringContent(body as string ?? JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"))
			};
			foreach (var header in headers.OrEmpty())
			{
				request.Headers.Add(header.Key, header.Value);
			}
			// .Result blocks the caller, and a failed send surfaces as an AggregateException.
			return client.SendAsync(request).Result;
		}
	}
}
