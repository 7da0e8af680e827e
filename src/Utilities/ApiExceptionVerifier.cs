/*
 * Classifies HTTP failures as API errors. A response, an exception or a bare status code all
 * funnel into the status-code switch, which accepts only 404, 401, 403, 400 and 406.
 */
using System;
using System.Net;
using System.Net.Http;

namespace Utilities
{
    public static class ApiExceptionVerifier
    {
        public static bool isApiException(HttpResponseMessage response)
        {
            return IsApiException(response.StatusCode);
        }


        public static bool IsApiException(Exception exception)
        {
            var apiException = exception as ApiException;
            // Any exception that is not an ApiException, including null, yields false before any
            // status code is read.
            return apiException != null && IsApiException(apiException.getStatusCode());
        }

        public static bool IsApiException(HttpStatusCode code)
        {
            // Success codes such as 200 and server errors such as 500 fall to default and give
            // false.
            switch (code)
            {
                case HttpStatusCode.NotFound:
                case HttpStatusCode.Unauthorized:
                case HttpStatusCode.Forbidden:
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.NotAcceptable:
                    return true;
                default:
                    return false;
            }
        }
    }
}
