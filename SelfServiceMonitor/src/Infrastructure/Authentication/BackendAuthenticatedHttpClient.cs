/*
 * Builds an HttpClient whose requests pass through the backend authentication handler and whose
 * base address is the BackendUrl entry of the current environment's configuration section.
 */
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.ConfigurationService;
using System;
using System.Net.Http;

namespace SelfServiceMonitor.Infrastructure.Authentication
{
    public class BackendAuthenticatedHttpClient : HttpClient
    {
        public BackendAuthenticatedHttpClient(IAppConfiguration configuration, IApplicationProperties applicationProperties, BackendAuthenticationHandler handler)
            : base(handler)
        {
            // The key is "<environment>:BackendUrl", with Environment.Prod passed as the fallback
            // argument to GetProperty.
            BaseAddress = new Uri(configuration[$"{applicationProperties.GetProperty(ApplicationPropertyKeys.CurrentEnvironment, Environment.Prod)}:BackendUrl"]);
        }
    }
}
