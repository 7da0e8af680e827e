/*
 * Defines two exceptions for HTTP API failures. One carries only a message. The other is built
 * from an HttpResponseMessage: the response body text becomes its message, and the response is
 * kept so callers can read its status code and dispose it.
 */
using System;
using System.Net.Http;

namespace Utilities
{
    public class ApiUnauthorizedException : Exception
    {
        public ApiUnauthorizedException(string message) : base(message)
        {
        }
    }
    public class ApiException : Exception, IDisposable
    {
        private readonly HttpResponseMessage response;

        public ApiException(HttpResponseMessage response) : base(response.Content.ReadAsStringAsync().Result)
        {
            this.response = response;
        }

        public System.Net.HttpStatusCode getStatusCode()
        {
            return response.StatusCode;
        }

        public void Dispose()
        {
            response?.Dispose();
        }
    }
}
