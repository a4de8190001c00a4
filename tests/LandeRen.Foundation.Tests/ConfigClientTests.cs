using System;
using System.Linq;
using System.Net;
using LandeRen.Foundation.Common;
using LandeRen.Foundation.Common.Configuration.Client;
using LandeRen.Foundation.Common.UserMgnt.DTO;
using LandeRen.Foundation.Configuration;
using LandeRen.Foundation.Web;
using Xunit;

namespace LandeRen.Foundation.Tests
{
    /// <summary>
    /// Each test stores under its own tenant, as the stand-in keeps everything it is sent.
    /// </summary>
    public class ConfigClientTests : IClassFixture<ConfigServiceFixture>
    {
        private static readonly ConfigurationModel TenantQuery = new ConfigurationModel { configCategory = "tenant" };
        private static readonly ConfigurationModel SubDomainQuery = new ConfigurationModel { configCategory = "subdomain" };

        /// <summary>
        /// The defaults match Source's application, category and subcategory, so an entry made from
        /// only a name and a value is visible to Source.
        /// </summary>
        private static ConfigurationModel Entry(string name, string value, string status = "APPROVED", string category = "limits", string subCategory = "invoices") =>
            new ConfigurationModel { applicationId = "billing", configCategory = category, configSubCategory = subCategory, configName = name, configValue = value, status = status };

        private static ConfigurationModelRoot Root(params ConfigurationModel[] entries) => new ConfigurationModelRoot { configurations = entries.ToList() };

        private static RequestContext Tenant(string tenant) => new RequestContext { TenantId = tenant };

        private static bool Save(string tenant, params ConfigurationModel[] entries) => ConfigClient.SaveConfiguration(Tenant(tenant), Root(entries));

        private static IPropertySource Source(string tenant) => new NoCachingConfigServicePropertySource("billing", "limits", "invoices", tenant);

        /// <summary>
        /// Runs the call with ConfigClient pointed at a closed port, then points it back at the stand-in.
        /// </summary>
        private static void WithoutAnAnswer(Action call)
        {
            string baseUrl = ConfigClient.ConfigBaseUrl;
            // Nothing is expected to listen on loopback port 1, so the connection is refused and
            // Send reports ServiceUnavailable.
            ConfigClient.ConfigBaseUrl = "http://127.0.0.1:1";
            try
            {
                call();
            }
            finally
            {
                // Restored even when an assertion inside throws; otherwise later tests would call
                // the closed port. xUnit runs the tests of one class one after another.
                ConfigClient.ConfigBaseUrl = baseUrl;
            }
        }

        [Fact]
        public void SaveConfigurationStoresTheEntriesUnderTheTenant()
        {
            Assert.True(Save("save", Entry("maxLines", "100")));
            // An all-null query matches every entry of the tenant; Assert.Single fails on zero or
            // several.
            Assert.Equal("100", Assert.Single(ConfigClient.GetConfiguration(Tenant("save"), new ConfigurationModel())).configValue);
            // Another tenant sees none of these entries.
            Assert.Empty(ConfigClient.GetConfiguration(Tenant("save-other"), new ConfigurationModel()));
        }

        [Fact]
        public void GetConfigurationReturnsTheEntriesMatchingTheQuery()
        {
            Save("get", Entry("maxLines", "100"), Entry("currency", "EUR", "PENDING"));
            // Only the currency entry has status PENDING.
            Assert.Equal("EUR", Assert.Single(ConfigClient.GetConfiguration(Tenant("get"), new ConfigurationModel { status = "PENDING" })).configValue);
        }

        [Fact]
        public void UpdateConfigurationChangesTheStoredValueAndStatus()
        {
            Save("update", Entry("currency", "EUR", "PENDING"));
            // The entry's default status APPROVED, together with USD, replaces both stored fields.
            Assert.True(ConfigClient.UpdateConfiguration(Tenant("update"), Root(Entry("currency", "USD"))));
            IConfigurationModel entry = Assert.Single(ConfigClient.GetConfiguration(Tenant("update"), new ConfigurationModel()));
            Assert.Equal(("USD", "APPROVED"), (entry.configValue, entry.status));
        }

        [Fact]
        public void GetTenantsJoinsSubDomainsOnTheTrimmedSubCategoryWhateverItsCase()
        {
            // " ACME " differs from "acme" in case and by surrounding spaces, yet is expected to
            // join.
            Save("tenants", Entry("name", "Acme Corp", category: "tenant", subCategory: "acme"), Entry("name", "Globex", category: "tenant", subCategory: "globex"),
                Entry("host", "acme-host", category: "subdomain", subCategory: " ACME "));
            var tenants = ConfigClient.GetTenants(Tenant("tenants"), TenantQuery, SubDomainQuery);
            // TenantID comes from the tenant entry's subcategory, the name from its value and the
            // subdomain from the matching subdomain entry's value; globex has no subdomain entry
            // and gets null.
            Assert.Equal(new[] { ("acme", "Acme Corp", "acme-host"), ("globex", "Globex", null) }, tenants.Select(t => (t.TenantID, t.TenantName, t.SubDomainName)));
        }

        [Fact]
        public void GetAgentActivationPoliciesFiltersByTenantOnlyWhenOneIsGiven()
        {
            // With no TenantId, both policies in the fixture's file come back.
            Assert.Equal(2, ConfigClient.GetAgentActivationPolicies(Tenant(null)).Count);
            // Only globex's policy remains, and its value is "false".
            Assert.Equal("false", Assert.Single(ConfigClient.GetAgentActivationPolicies(Tenant(null), new TenantId { Value = "globex" })).policyValue);
        }

        [Fact]
        public void TryGetPropertyReadsTheApprovedValueOfItsOwnTenant()
        {
            Save("property", Entry("maxLines", "100"));
            // The same name under another tenant, with 200, must not leak into the lookup.
            Save("property-other", Entry("maxLines", "200"));
            Assert.True(Source("property").TryGetProperty("maxLines", out string value));
            Assert.Equal("100", value);
        }

        [Fact]
        public void TryGetPropertyFailsWithoutExactlyOneApprovedMatchOrWithoutAnAnswer()
        {
            // currency is only PENDING, region has two approved matches, missing has none, and
            // maxLines has exactly one approved match.
            Save("failing", Entry("currency", "EUR", "PENDING"), Entry("region", "eu"), Entry("region", "us"), Entry("maxLines", "100"));
            foreach (string name in new[] { "currency", "region", "missing" })
            {
                Assert.False(Source("failing").TryGetProperty(name, out string value));
                // On failure the out value is null, not left over from an earlier lookup.
                Assert.Null(value);
            }
            WithoutAnAnswer(() =>
            {
                // maxLines would be found, so the false here comes only from the missing answer,
                // and no exception is expected.
                Assert.False(Source("failing").TryGetProperty("maxLines", out string value));
                Assert.Null(value);
            });
        }

        [Fact]
        public void UpdateConfigurationOfAnEntryNotStoredThrowsNotFound()
        {
            var exception = Assert.Throws<HttpResponseException>(() => ConfigClient.UpdateConfiguration(Tenant("update-missing"), Root(Entry("currency", "USD"))));
            Assert.Equal(HttpStatusCode.NotFound, exception.StatusCode);
        }

        [Fact]
        public void GetTenantsWithoutTenantsReturnsNullAndWithoutAnAnswerThrows()
        {
            // With no tenant entries, the result is null, not an empty list.
            Assert.Null(ConfigClient.GetTenants(Tenant("no-tenants"), TenantQuery, SubDomainQuery));
            WithoutAnAnswer(() =>
            {
                // ServiceUnavailable is the status that Send gives a call that gets no answer.
                var exception = Assert.Throws<HttpResponseException>(() => ConfigClient.GetTenants(Tenant("no-tenants"), TenantQuery, SubDomainQuery));
                Assert.Equal(HttpStatusCode.ServiceUnavailable, exception.StatusCode);
            });
        }
    }
}
