/*
 * Opens the Android system app-details settings screen for the package in Constants.packageName,
 * and is registered as the Xamarin.Forms dependency for IAppSettingsService.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net;
using SelfServiceMonitor.Infrastructure;

[assembly: Xamarin.Forms.Dependency(typeof(SelfServiceMonitor.Droid.AppSettingsService))]
namespace SelfServiceMonitor.Droid
{
    public class AppSettingsService : IAppSettingsService
    {
        public void OpenAppSettings()
        {
            var intent = new Intent("android.settings.APPLICATION_DETAILS_SETTINGS");
            // NewTask is needed because the activity is started from the application context
            // rather than from an activity.
            intent.AddFlags(ActivityFlags.NewTask);
            var uri = Uri.FromParts("package", Constants.packageName, null);
            intent.SetData(uri);
            Application.Context.StartActivity(intent);
        }
    }
}
