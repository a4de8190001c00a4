/*
 * Walks one tenant's billing settings through the client. It saves an approved entry and a pending
 * one, reads both through a property source, approves the pending one by update and reads it
 * again, then lists the whole category. It then saves tenant and subdomain entries to list tenants
 * with their subdomains. Last, it reads agent activation policies, first for all tenants and then
 * for one. Every call is given the same request context, which carries tenant acme.
 */
using System;
using System.Collections.Generic;
using LandeRen.Foundation.Common;
using LandeRen.Foundation.Common.Configuration.Client;
using LandeRen.Foundation.Common.UserMgnt.DTO;
using LandeRen.Foundation.Configuration;

// Runs each ConfigClient job once against the configuration service at the URL given as the argument.
ConfigClient.ConfigBaseUrl = args[0];
// This one context goes to every ConfigClient call below.
RequestContext context = new RequestContext { TenantId = "acme" };
// Every entry built here belongs to application billing.
ConfigurationModel Entry(string category, string subCategory, string name, string value, string status) => new ConfigurationModel
{
    applicationId = "billing", configCategory = category, configSubCategory = subCategory, configName = name, configValue = value, status = status
};
ConfigurationModelRoot Root(params ConfigurationModel[] entries) => new ConfigurationModelRoot { configurations = new List<ConfigurationModel>(entries) };

Console.WriteLine("save: " + ConfigClient.SaveConfiguration(context, Root(
    Entry("limits", "invoices", "maxLines", "100", "APPROVED"), Entry("limits", "invoices", "currency", "EUR", "PENDING"))));
// Built with the same application, category, subcategory and tenant as the entries saved above.
IPropertySource source = new NoCachingConfigServicePropertySource("billing", "limits", "invoices", "acme");
foreach (string name in new[] { "maxLines", "currency" })
{
    // value is null when nothing is found, hence the fallback text; the tests expect an entry that
    // is only PENDING, like currency here, not to be found.
    Console.WriteLine($"property {name}: found {source.TryGetProperty(name, out string value)}, value {value ?? "null"}");
}
// Same key fields as the saved currency entry, with status APPROVED instead of PENDING.
Console.WriteLine("update: " + ConfigClient.UpdateConfiguration(context, Root(Entry("limits", "invoices", "currency", "EUR", "APPROVED"))));
Console.WriteLine($"property currency: found {source.TryGetProperty("currency", out string currency)}, value {currency}");
// Only the category is set; the other query fields stay null.
foreach (IConfigurationModel entry in ConfigClient.GetConfiguration(context, new ConfigurationModel { configCategory = "limits" }))
{
    Console.WriteLine($"config: {entry.configName} = {entry.configValue} ({entry.status})");
}
// The subdomain subcategory "ACME " differs from the tenant's "acme" in case and by a trailing
// space, and the tests expect GetTenants to join them anyway.
ConfigClient.SaveConfiguration(context, Root(Entry("tenant", "acme", "name", "Acme Corp", "APPROVED"),
    Entry("tenant", "globex", "name", "Globex", "APPROVED"), Entry("subdomain", "ACME ", "host", "acme", "APPROVED")));
foreach (ITenantModel tenant in ConfigClient.GetTenants(context, new ConfigurationModel { configCategory = "tenant" }, new ConfigurationModel { configCategory = "subdomain" }))
{
    // Globex has no subdomain entry, so its SubDomainName can be null.
    Console.WriteLine($"tenant: {tenant.TenantID} {tenant.TenantName}, subdomain {tenant.SubDomainName ?? "null"}");
}
// A null TenantId asks for every tenant's policies; globex narrows them to one.
foreach (TenantId tenantId in new[] { null, new TenantId { Value = "globex" } })
{
    foreach (IAgentActivationPolicy policy in ConfigClient.GetAgentActivationPolicies(context, tenantId))
    {
        Console.WriteLine($"policy ({tenantId?.Value ?? "all tenants"}): {policy.tenantId} {policy.policyName} = {policy.policyValue}");
    }
}
