namespace LandeRen.Foundation.Common
{
    /// <summary>
    /// Per-call values that HttpClientCoreUtility sends to the service as request headers.
    /// </summary>
    public class RequestContext
    {
        public string TenantId { get; set; }

        public string PushbackURL { get; set; }
    }
}
