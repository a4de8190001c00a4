using System.Collections.Generic;

namespace LandeRen.Foundation.Configuration
{
    /// <summary>
    /// Body of saveconfig and updateconfig.
    /// </summary>
    public interface IConfigurationModelRoot
    {
        List<ConfigurationModel> configurations { get; set; }
    }
}
