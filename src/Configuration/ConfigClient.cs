/*
 * Static client for the configuration service. Each method builds its URL from ConfigBaseUrl plus
 * a ServiceEndPoints path and sends the request with the CONFIG_SERVICE type. It reads the result
 * from a tuple of status, body and HttpClientException. An OK answer is read as JSON. A non-null
 * exception is converted with ToHttpResponseException and thrown. Any other outcome gives null or
 * false. ConfigBaseUrl and PushbackUrl are shared static state, so they need to be set before any
 * call.
 */
using LandeRen.Foundation.Common;
using LandeRen.Foundation.HttpClient;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using LandeRen.Foundation.Configuration.Http.Common;
using LandeRen.Foundation.Common.UserMgnt.DTO;

namespace LandeRen.Foundation.Configuration
{
    /// <summary>
    /// Client Code To Update changes in Config-Service
    /// </summary>
    public class ConfigClient
    {
        /// <summary>
        /// Prefix for every endpoint built in this class; one value is shared by all callers.
        /// </summary>
        public static string ConfigBaseUrl { get; set; }

        /// <summary>
        /// Fallback copied into any RequestContext whose PushbackURL is still null.
        /// </summary>
        public static string PushbackUrl { get; set; }

        /// <summary>
        /// Returns null rather than an empty list when the answer is not OK, or has no body, and
        /// carries no exception; for example, a 404 without an exception gives null.
        /// </summary>
        public static List<IConfigurationModel> GetConfiguration(RequestContext requestContext, IConfigurationModel configModel)
        {
            List<IConfigurationModel> configList = null;
            Tuple<bool, HttpStatusCode, string, HttpClientException> response = null;
            // Only a null PushbackURL is replaced, and the change is written into the caller's
            // RequestContext, so it stays there for later calls that use the same context.
            requestContext.PushbackURL = requestContext.PushbackURL ?? PushbackUrl;
            string url = HttpClientCoreUtility.CreateEndpoint(ConfigBaseUrl, ServiceEndPoints.CONFIG_SERVICE_URL, "getconfig", null);
            response = HttpClientCoreUtility.DoPost(requestContext, ConfigurationServiceType.CONFIG_SERVICE, url, configModel, null);
            if (response.Item2 == HttpStatusCode.OK && response.Item3 != null)
            {
                var configurationModelFinalList = JsonConvert.DeserializeObject<List<ConfigurationModel>>(response.Item3);
                configList = configurationModelFinalList.ToList<IConfigurationModel>();
            }
            else if (response.Item4 != null)
            {
                throw response.Item4.ToHttpResponseException();
            }
            return configList;

        }

        /// <summary>
        /// Success needs only an OK status; unlike SaveConfiguration, a missing body still counts
        /// as success.
        /// </summary>
        public static bool UpdateConfiguration(RequestContext requestContext, IConfigurationModelRoot configModel)
        {
            requestContext.PushbackURL = requestContext.PushbackURL ?? PushbackUrl;
            string url = HttpClientCoreUtility.CreateEndpoint(ConfigBaseUrl, ServiceEndPoints.CONFIG_SERVICE_URL, "updateconfig", null);
            var response = HttpClientCoreUtility.DoPost(requestContext, ConfigurationServiceType.CONFIG_SERVICE, url, configModel, null);
            if (response.Item2 == HttpStatusCode.OK)
            {
                return true;
            }
            else if (response.Item4 != null)
            {
                throw response.Item4.ToHttpResponseException();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Both OK and a non-null body are needed; OK with a null body returns false.
        /// </summary>
        public static bool SaveConfiguration(RequestContext requestContext, IConfigurationModelRoot configModel)
        {
            requestContext.PushbackURL = requestContext.PushbackURL ?? PushbackUrl;
            string url = HttpClientCoreUtility.CreateEndpoint(ConfigBaseUrl, ServiceEndPoints.CONFIG_SERVICE_URL, "saveconfig", null);
            var response = HttpClientCoreUtility.DoPost(requestContext, ConfigurationServiceType.CONFIG_SERVICE, url, configModel, null);
            if (response.Item2 == HttpStatusCode.OK && response.Item3 != null)
            {
                return true;
            }
            else if (response.Item4 != null)
            {
                throw response.Item4.ToHttpResponseException();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Joins two lookups sent to the same getconfig URL. Tenant entries give TenantID from
        /// configSubCategory and TenantName from configValue. Subdomain entries are matched to them
        /// by configSubCategory, trimmed and compared ignoring case, so a tenant " Acme " takes the
        /// subdomain entry for "acme".
        /// </summary>
        public static List<ITenantModel> GetTenants(RequestContext requestContext, IConfigurationModel configTenantModel, IConfigurationModel configSubDomainModel)
        {
            List<TenantModel> tenantModels = null;
            requestContext.PushbackURL = requestContext.PushbackURL ?? PushbackUrl;

            string url = HttpClientCoreUtility.CreateEndpoint(ConfigBaseUrl, ServiceEndPoints.CONFIG_SERVICE_URL, "getconfig", null);
            Tuple<bool, HttpStatusCode, string, HttpClientException> response = HttpClientCoreUtility.DoPost(requestContext, ConfigurationServiceType.CONFIG_SERVICE, url, configTenantModel, null);
            // Only an answer without a transport exception is read; a failure throws that exception below.
            var configTenantModelFinalList = response.Item4 == null ? JsonConvert.DeserializeObject<List<ConfigurationModel>>(response.Item3) : null;

            // The subdomain request is sent only when at least one tenant entry came back; an
            // empty tenant list without an exception ends with a null result.
            if (configTenantModelFinalList != null && configTenantModelFinalList.Count > 0)
            {
                Tuple<bool, HttpStatusCode, string, HttpClientException> response2 = HttpClientCoreUtility.DoPost(requestContext, ConfigurationServiceType.CONFIG_SERVICE, url, configSubDomainModel, null);
                if (response2.Item4 != null)
                {
                    throw response2.Item4.ToHttpResponseException();
                }

                // A JSON body of "null" yields a null list here, and every SubDomainName then
                // stays null through the ?. operators.
                var subDomainModelFinalList = JsonConvert.DeserializeObject<List<ConfigurationModel>>(response2.Item3);
                tenantModels = new List<TenantModel>();

                foreach (var tenantModel in configTenantModelFinalList)
                {
                    tenantModels.Add(new TenantModel()
                    {
                        TenantID = tenantModel.configSubCategory,
                        TenantName = tenantModel.configValue,
                        SubDomainName = subDomainModelFinalList?.Where(subDomainModel =>
                        {
                            // When several subdomain entries match, FirstOrDefault keeps the first
                            // in list order; no match leaves SubDomainName null.
                            if(String.Equals(subDomainModel.configSubCategory.Trim(), tenantModel.configSubCategory.Trim(), StringComparison.OrdinalIgnoreCase))
                            {
                                return true;
                            }
                            return false;
                        }).FirstOrDefault()?.configValue
                    });
                }
            }
            else if (response.Item4 != null)
            {
                throw response.Item4.ToHttpResponseException();
            }

            // Null when no tenants were found, otherwise the built list as ITenantModel.
            return tenantModels?.ToList<ITenantModel>();

        }

        /// <summary>
        /// Fetches policies without a tenant filter by passing a null tenant.
        /// </summary>
        public static List<IAgentActivationPolicy> GetAgentActivationPolicies(RequestContext requestContext) => GetAgentActivationPolicies(requestContext, null);

        public static List<IAgentActivationPolicy> GetAgentActivationPolicies(RequestContext requestContext, TenantId tenantId)
        {
            List<IAgentActivationPolicy> agentActivationPolicies = null;
            Tuple<HttpStatusCode, string, HttpClientException> response = null;
            requestContext.PushbackURL = requestContext.PushbackURL ?? PushbackUrl;
            // Build the request URL
            ListDictionary parameter = null;
            // With no tenant, the URL is built without the tenantId query parameter.
            if (tenantId != null)
            {
                parameter = new ListDictionary();
                parameter.Add("tenantId", tenantId.Value);
            }
            string url = HttpClientCoreUtility.CreateEndpoint(ConfigBaseUrl, ServiceEndPoints.CONFIG_AGENTS_URL, "activations/policies", parameter);
            // DoGet returns a three-item tuple of status, body and exception, so the items here
            // sit one position lower than in the DoPost results above.
            response = HttpClientCoreUtility.DoGet(requestContext, ConfigurationServiceType.CONFIG_SERVICE, url, null);
            if (response.Item1 == HttpStatusCode.OK && response.Item2 != null)
            {
                // Success case deserialize
                var agentActivationPolicyList = JsonConvert.DeserializeObject<List<AgentActivationPolicy>>(response.Item2);
                agentActivationPolicies = agentActivationPolicyList.ToList<IAgentActivationPolicy>();
            }
            else if (response.Item3 != null)
            {
                // Pull the result from the exception
                throw response.Item3.ToHttpResponseException();
            }
            // Null when the answer was not OK, or had no body, and carried no exception.
            return agentActivationPolicies;

        }
    }
}
