/*
 * Clears cookies through a single call.
 */
namespace SelfServiceMonitor.Infrastructure
{
    public interface ICookieManager
    {
        void ClearCookies();
    }
}
