/*
 * Initializes, checks and unregisters the push notification hub client.
 */
using System.Threading.Tasks;

namespace SelfServiceMonitor.Infrastructure
{
    public interface IPushNotificationHubClient 
    {
        Task Init();

        bool IsInitialized();

        bool UnRegister();
    }
}
