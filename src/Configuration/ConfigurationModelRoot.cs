/*
 * Concrete list wrapper, built once for each save or update call.
 */
using System.Collections.Generic;

namespace LandeRen.Foundation.Configuration
{
    public class ConfigurationModelRoot : IConfigurationModelRoot
    {
        public List<ConfigurationModel> configurations { get; set; }
    }
}
