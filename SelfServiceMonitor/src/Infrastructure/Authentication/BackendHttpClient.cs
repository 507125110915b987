/*
 * Points the client at the selected environment's backend: the configuration key is the stored
 * CurrentEnvironment value (Environment.Prod if none) followed by ":BackendUrl".
 */
using System;
using System.Net.Http;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.ConfigurationService;

namespace SelfServiceMonitor.Infrastructure.Authentication
{
    public class BackendHttpClient : HttpClient
    {
        public BackendHttpClient(
            IAppConfiguration configuration,
            IApplicationProperties applicationProperties)
        {
            BaseAddress = new Uri(configuration[$"{applicationProperties.GetProperty(ApplicationPropertyKeys.CurrentEnvironment, Environment.Prod)}:BackendUrl"]);
        }
    }
}
