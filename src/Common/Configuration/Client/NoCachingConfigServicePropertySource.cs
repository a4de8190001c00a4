/*
 * Looks up one property per call by asking the configuration service for entries matching the
 * application, category, subcategory and tenant fixed at construction, with the property name as
 * the config name and status "APPROVED". Nothing is kept between calls, so every lookup makes a
 * fresh ConfigClient.GetConfiguration request. Any exception, a null or empty result, or more than
 * one match gives false and a null value.
 */
using System;
using System.Collections.Generic;
using LandeRen.Foundation.Configuration;
using LandeRen.Foundation.Common;

namespace LandeRen.Foundation.Common.Configuration.Client
{
    /// <summary>
    /// Reads properties from the configuration service without caching.
    /// </summary>
    public class NoCachingConfigServicePropertySource : IPropertySource
    {
        private readonly string applicationID;
        private readonly string subcategory;
        private readonly string configCategory;
        private readonly string tenantID;

        public NoCachingConfigServicePropertySource(string applicationID, string configCategory, string subcategory, string tenantID)
        {
            this.applicationID = applicationID;
            this.configCategory = configCategory;
            this.subcategory = subcategory;
            this.tenantID = tenantID;
        }

        public bool TryGetProperty(string propertyName, out string propertyValue)
        {
            RequestContext requestContext = new RequestContext();
            requestContext.TenantId = tenantID;

            // The out parameter is set before the request so that it is null on every false
            // return, including the one from the catch block.
            propertyValue = null;
            
            ConfigurationModel configurationModel = new ConfigurationModel();
            configurationModel.applicationId = applicationID;
            configurationModel.configSubCategory = subcategory;
            configurationModel.configName = propertyName;
            configurationModel.configCategory = configCategory;
            configurationModel.status = "APPROVED";

            List<IConfigurationModel> configurationModelsRetrieved;
            try
            {
                configurationModelsRetrieved = ConfigClient.GetConfiguration(requestContext, configurationModel);
            }
            catch (Exception)
            {
                return false;
            }

            // An ambiguous answer is treated as a miss: two matches return false rather than
            // picking either one.
            if(configurationModelsRetrieved == null || configurationModelsRetrieved.Count == 0 || configurationModelsRetrieved.Count > 1)
            {
                return false;
            }

            propertyValue = configurationModelsRetrieved[0].configValue;
            return true;
        }
    }
}
