/*
 * Wraps an Android AlertDialog so shared code can show it, change its message and await how it
 * ended. Result is true for the accept button, false for cancel, and null for a dismissal or Hide.
 * Every path uses TrySetResult on one TaskCompletionSource, so the first outcome wins and later
 * ones are ignored.
 */
using System.Threading.Tasks;
using SelfServiceMonitor.Models;
using Android.App;
using Android.Content;
using Xamarin.Forms;

namespace SelfServiceMonitor.Droid
{
    public class DismissableAlert : IDismissableAlert
    {

        private readonly AlertDialog _alertDialog;
        private readonly TaskCompletionSource<bool?> _resultTcs;

        public Task<bool?> Result => _resultTcs.Task;

        public DismissableAlert(string title, string message, string accept, string cancel)
        {
            _resultTcs = new TaskCompletionSource<bool?>();
            _alertDialog = new AlertDialog.Builder(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity).Create();
            _alertDialog.SetTitle(title);
            _alertDialog.SetMessage(message);
            if (!string.IsNullOrEmpty(cancel))
            {
                // Each button is added only when its text is non-empty; with neither button, the
                // alert can end only by dismissal or Hide, giving null.
                _alertDialog.SetButton(cancel, (o, a) => { _resultTcs.TrySetResult(false); });
            }
            if (!string.IsNullOrEmpty(accept))
            {
                _alertDialog.SetButton2(accept, (o, a) => { _resultTcs.TrySetResult(true); });
            }
            // A button click dismisses the dialog too, but by then the result is already set, so
            // the button's value stands.
            _alertDialog.DismissEvent += Dialog_DismissEvent;
        }

        public void UpdateMessage(string message)
        {
            _alertDialog.SetMessage(message);
        }

        private void Dialog_DismissEvent(object sender, System.EventArgs e)
        {
            _alertDialog.DismissEvent -= Dialog_DismissEvent;
            _resultTcs.TrySetResult(null);
        }

        public Task Show()
        {
            _alertDialog.Show();
            return Task.CompletedTask;
        }

        public Task Hide()
        {
            // Runs on the UI thread, where the dialog must be touched. Returning Result lets
            // callers await the final outcome, which is null unless a button answered first.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!Result.IsCompleted)
                {
                    // Hide does not raise DismissEvent, so the result is set here directly.
                    _alertDialog.Hide();
                    _resultTcs.TrySetResult(null);
                }
            });
            return Result;
        }
    }
}
