/*
 * Defines CONFIG_SERVICE, built from "cfg"; the private constructor leaves that static field as
 * the class's only instance.
 */
using LandeRen.Foundation.Common.Web;
using LandeRen.Foundation.Web;

namespace LandeRen.Foundation.Common
{
    public class ConfigurationServiceType : AllServiceTypes
    {
        public static ConfigurationServiceType CONFIG_SERVICE = new ConfigurationServiceType("cfg");

        private ConfigurationServiceType(string appName) : base(appName)
        {
        }
    }
}
