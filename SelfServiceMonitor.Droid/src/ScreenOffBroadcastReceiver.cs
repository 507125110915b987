/*
 * Sends a screenlocked_event message for every broadcast received, without checking the action;
 * registration decides which broadcasts arrive.
 */
using Android.Content;
using Xamarin.Forms;

namespace SelfServiceMonitor.Droid
{
    /// <summary>
    /// A broadcastreceiver for receiving screen-off events
    /// </summary>
    [BroadcastReceiver(Enabled = true)]
    public class ScreenOffBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            MessagingCenter.Send<string>("android", "screenlocked_event");
        }
    }
}
