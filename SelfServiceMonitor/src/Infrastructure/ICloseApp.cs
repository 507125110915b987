/*
 * Closes the application, immediately unless the caller passes false.
 */
namespace SelfServiceMonitor.Infrastructure
{
    public interface ICloseApp
    {
        void CloseApp(bool immediately = true);
    }
}
