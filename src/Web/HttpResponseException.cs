using System;
using System.Net;

namespace LandeRen.Foundation.Web
{
    /// <summary>
    /// An HTTP error status and its message, as thrown to callers of the service clients.
    /// </summary>
    public class HttpResponseException : Exception
    {
        public HttpStatusCode StatusCode { get; }

        public HttpResponseException(HttpStatusCode statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }
    }
}
