/*
 * Contract for getting a notification hub connection string and for registering or unregistering a
 * device installation with per-surveillance-type message templates.
 */
using SelfServiceMonitorBackend.Contracts.NotificationHubAccessApi;
using SurveillanceService.Contract.Surveillance;

namespace SelfServiceMonitorBackend.Client.NotificationHubAccessApi;

public interface INotificationHubAccessApiClient
{
    Task<string> GetConnectionString();

    Task RegisterDevice(string installationId, IDictionary<SurveillanceType, NotificationTemplateDetails> installationTemplateMessages);

    Task UnregisterDevice(string installationId);
}
