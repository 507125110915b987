/*
 * Forwards each DataWedge scan to shared code as an itemscanned_event MessagingCenter message
 * carrying the scanned string, with "android" as sender.
 */
using Android.Content;
using Xamarin.Forms;

namespace SelfServiceMonitor.Droid
{
    /// <summary>
    /// A broadcastreceiver for receiving DataWedge scan events
    /// </summary>
    [BroadcastReceiver(Enabled = true)]
    public class DataWedgeBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Only the action set as intent_action in CreateProfile counts; any other broadcast is
            // ignored.
            if (intent.Action.Equals(Constants.dwactionSelfServiceMonitorA))
            {
                MessagingCenter.Send<string, string>("android", "itemscanned_event", intent.GetStringExtra(Constants.dwdata));
            }
        }
    }
}
