/*
 * Closes the app, either by killing its own process at once or, when immediately is false, by
 * finishing the topmost activity.
 */
using Android.Content;
using Android.OS;
using SelfServiceMonitor.Infrastructure;

[assembly: Xamarin.Forms.Dependency(typeof(SelfServiceMonitor.Droid.CloseAppService))]
namespace SelfServiceMonitor.Droid
{
    class CloseAppService : ICloseApp
    {
        public void CloseApp(bool immediately = true)
        {

            if (immediately)
            {
                Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
            }
            else
            {
                // Finish closes only that activity; the process may keep running.
                Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.Finish();
            }
        }
    }
}
