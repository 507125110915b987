/*
 * Exposes one read-only check of whether internet access is available.
 */
namespace SelfServiceMonitor.Infrastructure.InternetConnection {
    public interface IInternetConnection {
        bool IsConnected { get; }
    }
}
