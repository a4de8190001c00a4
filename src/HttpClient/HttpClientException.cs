using System;
using System.Net;
using LandeRen.Foundation.Web;

namespace LandeRen.Foundation.HttpClient
{
    /// <summary>
    /// A call that got an error status, or no answer, from a service.
    /// </summary>
    public class HttpClientException : Exception
    {
        public HttpStatusCode StatusCode { get; }

        public HttpClientException(HttpStatusCode statusCode, string message, Exception innerException) : base(message, innerException)
        {
            StatusCode = statusCode;
        }

        public HttpResponseException ToHttpResponseException()
        {
            return new HttpResponseException(StatusCode, Message);
        }
    }
}
