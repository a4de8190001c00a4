namespace LandeRen.Foundation.Common.Web
{
    /// <summary>
    /// Base of the service types passed to HttpClientCoreUtility; the app name names the service in errors.
    /// </summary>
    public class AllServiceTypes
    {
        public string AppName { get; }

        protected AllServiceTypes(string appName)
        {
            AppName = appName;
        }
    }
}
