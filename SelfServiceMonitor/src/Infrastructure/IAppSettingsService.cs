/*
 * Exposes a single call that opens the app settings.
 */
namespace SelfServiceMonitor.Infrastructure
{
    public interface IAppSettingsService
    {
        void OpenAppSettings();
    }
}
