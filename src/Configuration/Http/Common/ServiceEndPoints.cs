namespace LandeRen.Foundation.Configuration.Http.Common
{
    /// <summary>
    /// Static variables to refer service endpoints
    /// </summary>
    public static class ServiceEndPoints
    {
        /// <summary>
        /// Relative paths appended to ConfigBaseUrl; the operation name such as getconfig is added
        /// after them.
        /// </summary>
        public const string CONFIG_SERVICE_URL = "/svc-fnd-config/services/config";
        public const string CONFIG_AGENTS_URL = "/svc-fnd-config/services/agents";
    }
}
