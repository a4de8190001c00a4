/*
 * Builds service URLs and sends synchronous GET and POST calls through one shared HttpClient.
 * CreateEndpoint composes the URL. DoPost serializes the body as JSON, and both DoPost and DoGet
 * go through Send. Send adds the context's TenantId and PushbackURL headers and any extra headers.
 * It never throws for an error status or a missing answer; it returns them as an
 * HttpClientException item instead. The exception item is null only on a 2xx status, so callers
 * must check it, or DoPost's success flag, themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using LandeRen.Foundation.Common;
using LandeRen.Foundation.Common.Web;
using Newtonsoft.Json;

namespace LandeRen.Foundation.HttpClient
{
    /// <summary>
    /// Synchronous JSON calls to the platform's services.
    /// </summary>
    public static class HttpClientCoreUtility
    {
        /// <summary>
        /// All calls share this client; per-call headers go on each request message, not on the
        /// client, so calls for different tenants do not mix them.
        /// </summary>
        private static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();

        /// <summary>
        /// Base URL + service path + "/" + operation, with the parameters as an escaped query string when there are any.
        /// </summary>
        public static string CreateEndpoint(string baseUrl, string servicePath, string operation, ListDictionary parameters)
        {
            string url = baseUrl + servicePath + "/" + operation;
            // Null or empty parameters give a URL without a "?".
            if (parameters != null && parameters.Count > 0)
            {
                // Keys and values are escaped separately, and a null value becomes empty: key
                // "tenant id" with value null gives "tenant%20id=".
                url += "?" + string.Join("&", parameters.Cast<DictionaryEntry>().Select(parameter =>
                    Uri.EscapeDataString(parameter.Key.ToString()) + "=" + Uri.EscapeDataString(parameter.Value?.ToString() ?? "")));
            }
            return url;
        }

        /// <summary>
        /// Posts the body as JSON; returns success (a 2xx status), the status, the response body, and an exception for any
        /// other status or for no answer.
        /// </summary>
        public static Tuple<bool, HttpStatusCode, string, HttpClientException> DoPost(RequestContext requestContext, AllServiceTypes serviceType, string url, object body, IDictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
            // Newtonsoft's default settings keep the property names as declared, such as
            // configName, and these are the names the service's JSON uses.
            request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            var response = Send(requestContext, serviceType, request, headers);
            // Success is read from the exception item, which Send leaves null only on a 2xx
            // status; the flag goes first and Send's three items follow in order.
            return Tuple.Create(response.Item3 == null, response.Item1, response.Item2, response.Item3);
        }

        /// <summary>
        /// Returns Send's tuple unchanged, with no success flag, so a caller tests the exception
        /// item for null.
        /// </summary>
        public static Tuple<HttpStatusCode, string, HttpClientException> DoGet(RequestContext requestContext, AllServiceTypes serviceType, string url, IDictionary<string, string> headers)
        {
            return Send(requestContext, serviceType, new HttpRequestMessage(HttpMethod.Get, url), headers);
        }

        /// <summary>
        /// A call that gets no answer is reported as ServiceUnavailable with a null body.
        /// </summary>
        private static Tuple<HttpStatusCode, string, HttpClientException> Send(RequestContext requestContext, AllServiceTypes serviceType, HttpRequestMessage request, IDictionary<string, string> headers)
        {
            // A null context value sends no header at all, not an empty one.
            if (requestContext.TenantId != null)
            {
                request.Headers.Add("TenantId", requestContext.TenantId);
            }
            if (requestContext.PushbackURL != null)
            {
                request.Headers.Add("PushbackURL", requestContext.PushbackURL);
            }
            // Null headers count as none; a name that is already set, such as TenantId, gets a
            // second value instead of being replaced.
            foreach (var header in headers ?? new Dictionary<string, string>())
            {
                request.Headers.Add(header.Key, header.Value);
            }
            try
            {
                // Blocking Send; disposing the response releases the connection once the body has
                // been read.
                using (HttpResponseMessage response = client.Send(request))
                {
                    // The body is read on error statuses too, so that it can go into the exception
                    // message.
                    string content = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
                    // The exception is built here, not thrown: a 404 gives StatusCode NotFound and
                    // a message with 404, the URL and the body.
                    HttpClientException exception = response.IsSuccessStatusCode ? null : new HttpClientException(response.StatusCode,
                        $"{serviceType.AppName} service answered {(int)response.StatusCode} to {request.RequestUri}: {content}", null);
                    return Tuple.Create(response.StatusCode, content, exception);
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                // HttpRequestException covers refused connections, and TaskCanceledException
                // covers the client's timeout; any other exception propagates. The cause is kept
                // as the inner exception.
                return Tuple.Create(HttpStatusCode.ServiceUnavailable, (string)null, new HttpClientException(HttpStatusCode.ServiceUnavailable,
                    $"{serviceType.AppName} service did not answer {request.RequestUri}: {e.Message}", e));
            }
        }
    }
}
