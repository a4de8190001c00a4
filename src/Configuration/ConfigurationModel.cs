namespace LandeRen.Foundation.Configuration
{
    public class ConfigurationModel : IConfigurationModel
    {
        public string applicationId { get; set; }
        public string configCategory { get; set; }
        public string configSubCategory { get; set; }
        public string configName { get; set; }
        public string configValue { get; set; }
        /// <summary>
        /// TryGetProperty only reads entries whose status is APPROVED.
        /// </summary>
        public string status { get; set; }
    }
}
