namespace LandeRen.Foundation.Configuration
{
    /// <summary>
    /// One configuration entry; the member names are the service's JSON names.
    /// </summary>
    public interface IConfigurationModel
    {
        string applicationId { get; set; }
        string configCategory { get; set; }
        string configSubCategory { get; set; }
        string configName { get; set; }
        string configValue { get; set; }
        string status { get; set; }
    }
}
