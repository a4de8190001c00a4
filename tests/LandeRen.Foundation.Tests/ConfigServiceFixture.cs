using System;
using System.IO;
using System.Linq;
using LandeRen.Foundation.Configuration;
using Microsoft.AspNetCore.Builder;

namespace LandeRen.Foundation.Tests
{
    /// <summary>
    /// Starts the stand-in configuration service on a free loopback port and points ConfigClient at it.
    /// </summary>
    public class ConfigServiceFixture : IDisposable
    {
        private readonly WebApplication app;

        public ConfigServiceFixture()
        {
            string policies = Path.GetTempFileName();
            File.WriteAllText(policies, "[{\"tenantId\":\"acme\",\"policyName\":\"autoActivate\",\"policyValue\":\"true\"},"
                + "{\"tenantId\":\"globex\",\"policyName\":\"autoActivate\",\"policyValue\":\"false\"}]");
            app = ConfigService.Build(new[] { "--urls", "http://127.0.0.1:0", "--Policies", policies, "--Logging:LogLevel:Default", "Warning" });
            app.StartAsync().Wait();
            // Read only after the start, since app.Urls shows the port actually bound, not the 0
            // that was asked for.
            ConfigClient.ConfigBaseUrl = app.Urls.First();
        }

        public void Dispose() => app.StopAsync().Wait();
    }
}
