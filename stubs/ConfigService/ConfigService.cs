// Stand-in for the configuration service, which can't be had here: it keeps what it is sent in memory,
// filters it for getconfig and serves agent activation policies read from a JSON file at start.
using System.Text.Json;
using LandeRen.Foundation.Configuration;
using Microsoft.AspNetCore.Mvc;

public static class ConfigService
{
    public static void Main(string[] args) => Build(args).Run();

    /// <summary>
    /// The app listens where --urls says; --Policies names the policies file.
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var stored = new List<(string Tenant, ConfigurationModel Entry)>();
        string policiesFile = app.Configuration["Policies"];
        var policies = policiesFile == null ? new List<AgentActivationPolicy>()
            : JsonSerializer.Deserialize<List<AgentActivationPolicy>>(File.ReadAllText(policiesFile));
        var fields = typeof(ConfigurationModel).GetProperties();

        app.MapPost("/svc-fnd-config/services/config/saveconfig", (ConfigurationModelRoot root, [FromHeader(Name = "TenantId")] string tenant) =>
        {
            stored.AddRange(root.configurations.Select(entry => (tenant, entry)));
            return root.configurations;
        });
        app.MapPost("/svc-fnd-config/services/config/updateconfig", (ConfigurationModelRoot root, [FromHeader(Name = "TenantId")] string tenant) =>
        {
            foreach (var change in root.configurations)
            {
                var matches = stored.Where(s => s.Tenant == tenant && Key(s.Entry) == Key(change)).ToList();
                if (matches.Count == 0)
                {
                    return Results.NotFound($"{change.configName} is not stored");
                }
                matches.ForEach(s => { s.Entry.configValue = change.configValue; s.Entry.status = change.status; });
            }
            return Results.Ok();
        });
        app.MapPost("/svc-fnd-config/services/config/getconfig", (ConfigurationModel query, [FromHeader(Name = "TenantId")] string tenant) =>
            stored.Where(s => s.Tenant == tenant
                && fields.All(field => field.GetValue(query) == null || Equals(field.GetValue(query), field.GetValue(s.Entry))))
                .Select(s => s.Entry));
        app.MapGet("/svc-fnd-config/services/agents/activations/policies", (string tenantId) =>
            policies.Where(policy => tenantId == null || policy.tenantId == tenantId));
        return app;
    }

    private static (string, string, string, string) Key(ConfigurationModel entry) =>
        (entry.applicationId, entry.configCategory, entry.configSubCategory, entry.configName);
}
