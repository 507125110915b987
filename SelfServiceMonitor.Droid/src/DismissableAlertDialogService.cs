/*
 * Builds a DismissableAlert, shows it, and returns the alert itself rather than its answer, so
 * callers can update it, hide it or await its Result later.
 */
using System.Threading.Tasks;
using SelfServiceMonitor.Droid;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Models;
using Android.App;
using Xamarin.Forms;

[assembly: Dependency(typeof(DismissableAlertDialogService))]
namespace SelfServiceMonitor.Droid
{
    public class DismissableAlertDialogService : IDismissableAlertDialogService
    {
        public async Task<IDismissableAlert> Show(string title, string message, string accept, string cancel)
        {
            var alert = new DismissableAlert(title, message, accept, cancel);
            await alert.Show();
            return alert;
        }
    }
}
