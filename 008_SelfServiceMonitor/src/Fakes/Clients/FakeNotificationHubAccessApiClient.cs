using SelfServiceMonitorBackend.Client.NotificationHubAccessApi;
using System.Threading.Tasks;

namespace SelfServiceMonitor.Fakes.Clients
{
    class FakeNotificationHubAccessApiClient : INotificationHubAccessApiClient
    {
        public Task<string> GetConnectionString()
        {
            // Placeholder value; it is not a usable connection string.
            return Task.FromResult("fakeConnectionString");
        }

        public Task UnregisterDevice(string installationId)
        {
            // Throws on every call, so code paths that unregister the device cannot run against
            // this fake.
            throw new System.NotImplementedException();
        }
    }
}
