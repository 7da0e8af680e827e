/*
 * An exception that carries the HTTP status of a failed call alongside a message.
 */
using System;
using System.Net;

namespace DecoupledUtilities
{
    public class NonSuccessApiException : Exception
    {
        public HttpStatusCode StatusCode { get; }

        /// <summary>
        /// Uses an empty message when no response body is available.
        /// </summary>
        public NonSuccessApiException(HttpStatusCode statusCode) : this(statusCode, "")
        {
            
        }
        
        public NonSuccessApiException(HttpStatusCode statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }
    }
}
