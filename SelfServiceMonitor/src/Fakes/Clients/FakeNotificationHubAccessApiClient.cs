/*
 * Fake notification hub client that returns a fixed connection string and accepts device
 * registrations without doing anything. Unregistering a device is not supported.
 */
using SelfServiceMonitorBackend.Client.NotificationHubAccessApi;
using System.Threading.Tasks;

namespace SelfServiceMonitor.Fakes.Clients
{
    class FakeNotificationHubAccessApiClient : INotificationHubAccessApiClient
    {
        public Task<string> GetConnectionString()
        {
            // Every call returns the same fixed text.
            return Task.FromResult("fakeConnectionString");
        }

        public Task RegisterDevice(string installationId, System.Collections.Generic.IDictionary<SurveillanceService.Contract.Surveillance.SurveillanceType, SelfServiceMonitorBackend.Contracts.NotificationHubAccessApi.NotificationTemplateDetails> installationTemplateMessages)
        {
            // Nothing is registered anywhere.
            return Task.CompletedTask;
        }

        public Task UnregisterDevice(string installationId)
        {
            // Unregistering throws, so any path that unregisters a device fails while this fake is
            // in use.
            throw new System.NotImplementedException();
        }
    }
}
