using Android.App;
using Android.Content;
using Android.OS;

namespace SelfServiceMonitor.Droid
{
    /// <summary>
    /// Utility extenstions for sending messages to Datawedge
    /// </summary>
    public static class DataWedgeUtilities
    {
        /// <summary>
        /// Sends a message to Datawedge
        /// </summary>
        /// <param name="action">the action to send</param>
        /// <param name="extraKey">the message to send</param>
        public static void SendDataWedgeIntentWithExtra(string action, string extraKey, string extraValue)
        {
            Intent dwIntent = new Intent();

            // The action must be DataWedge's API action, or DataWedge ignores the broadcast.
            dwIntent.SetAction(action);

            dwIntent.PutExtra(extraKey, extraValue);

            Application.Context.SendBroadcast(dwIntent);
        }

        /// <summary>
        /// Sends a message to the Datawedge
        /// </summary>
        /// <param name="action">the Service name</param>
        /// <param name="extraKey">the message to send</param>
        /// <param name="extras">the extra values</param>
        /// <param name="receiveResult">set the true if needed otherwise false</param>
        /// <param name="commandIdentifier">command identifier</param>
        public static void SendDataWedgeIntentWithExtra(string action, string extraKey, Bundle extras, bool receiveResult = false, string commandIdentifier = "")
        {
            Intent dwIntent = new Intent();

            dwIntent.SetAction(action);

            dwIntent.PutExtra(extraKey, extras);

            if (receiveResult)
            {
                // DataWedge expects the string "true" here, not a boolean.
                dwIntent.PutExtra("SEND_RESULT", "true");
                dwIntent.PutExtra("COMMAND_IDENTIFIER", commandIdentifier);
            }

            Application.Context.SendBroadcast(dwIntent);
        }
    }
}
