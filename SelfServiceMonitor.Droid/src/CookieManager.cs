/*
 * Clears every cookie in the Android WebView cookie store for shared code, as the ICookieManager
 * dependency.
 */
using Android.Webkit;
using SelfServiceMonitor.Infrastructure;
using Xamarin.Forms;

[assembly: Dependency(typeof(SelfServiceMonitor.Droid.CookieManager))]
namespace SelfServiceMonitor.Droid
{
    public class CookieManager : ICookieManager
    {
        public void ClearCookies()
        {
            // The global:: prefix is needed because this class's own name hides
            // Android.Webkit.CookieManager.
            var cookieManager = global::Android.Webkit.CookieManager.Instance;

            cookieManager.RemoveAllCookie();
        }
    }
}
