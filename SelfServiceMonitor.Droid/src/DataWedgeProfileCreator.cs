using Android.Content;
using Android.OS;
using System;
using System.Text;
using Xamarin.Forms;

namespace SelfServiceMonitor.Droid
{
    /// <summary>
    /// Class for setup DataWedge profile on device.
    /// </summary>
    [BroadcastReceiver(Enabled = true)]
    public class DataWedgeProfileCreator : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // These three extras are set only on DataWedge result broadcasts, so on other intents
            // they are null.
            string command = intent.GetStringExtra("COMMAND");

            string commandIdentifier = intent.GetStringExtra("COMMAND_IDENTIFIER");

            string result = intent.GetStringExtra("RESULT");

            // The reply to a profile-list query. A scanner profile is created only when one with
            // the app's name is missing, and "HasScanner" is sent either way.
            if (intent.HasExtra("com.symbol.datawedge.api.RESULT_GET_PROFILES_LIST"))
            {
                string[] profiles = intent.GetStringArrayExtra("com.symbol.datawedge.api.RESULT_GET_PROFILES_LIST");

                // The comparison is exact and case-sensitive. A null array would throw here.
                if (!Array.Exists(profiles, p => p == Constants.dwProfileName))
                {
                    CreateProfile();
                }

                MessagingCenter.Send<string>("android", "HasScanner");

            }
            else if (command == "com.symbol.datawedge.api.SET_CONFIG" &&
                commandIdentifier == Constants.dwSetConfigCommand && result == "FAILURE")
            {
                Bundle resultInfo = new Bundle();

                string extraInfo = "";

                // Get the CAUSE information.
                if (intent.HasExtra("RESULT_INFO"))
                {
                    resultInfo = intent.GetBundleExtra("RESULT_INFO");

                    var keys = resultInfo.KeySet();

                    // Each cause is shown as one "key: value" line in the toast.
                    foreach (string key in keys)
                    {
                        extraInfo += key + ": " + resultInfo.GetString(key) + "\n";
                    }
                }

                // Get the command details from the extras the broadcast.
                string dwMessage = "Command: " + command + "\n" +
                    "Result: " + result + "\n" +
                    "Result Info: " + extraInfo + "\n" +
                    "CID:" + commandIdentifier;

                Android.Widget.Toast.MakeText(context, dwMessage, Android.Widget.ToastLength.Long).Show();

                // Only concerned with whether we created the profile
                return;
            }
        }


        /// <summary>
        /// Creates Datawedge profile for our app that will receieve the scan results.
        /// </summary>
        void CreateProfile()
        {
            // Create profile
            Bundle profileConfig = new Bundle();

            // Together with CREATE_IF_NOT_EXIST, this name decides whether an existing profile is
            // reused.
            profileConfig.PutString("PROFILE_NAME", Constants.dwProfileName);

            profileConfig.PutString("PROFILE_ENABLED", "true");

            profileConfig.PutString("CONFIG_MODE", "CREATE_IF_NOT_EXIST"); //  Create profile if it does not exist

            // Resets the profile to defaults before applying the settings below, so earlier manual
            // changes are dropped.
            profileConfig.PutString("RESET_CONFIG", "true");

            // Configure the created profile (associated app and intent plugin)
            Bundle appConfig = new Bundle();

            appConfig.PutString("PACKAGE_NAME", Android.App.Application.Context.PackageName);    //  Associate the profile with this app
            // "*" binds the profile to every activity of this package.
            appConfig.PutStringArray("ACTIVITY_LIST", new string[] { "*" });

            profileConfig.PutParcelableArray("APP_LIST", new Bundle[] { appConfig });

            Bundle pluginConfig = new Bundle();

            pluginConfig.PutString("PLUGIN_NAME", "INTENT");    //  Use the Intent Output plugin
            pluginConfig.PutString("RESET_CONFIG", "true");    //  Reset the plugin's params to default values.

            // Configure the Intent Output plugin settings
            Bundle intentProps = new Bundle();

            intentProps.PutString("intent_output_enabled", "true"); //  Enable Intent Output
            // Must match the action that DataWedgeBroadcastReceiver checks, or scans are dropped.
            intentProps.PutString("intent_action", Constants.dwactionSelfServiceMonitorA); //  Set the Intent action to the expected value
            // Broadcast delivery is needed because scans are received by a BroadcastReceiver, not
            // an activity.
            intentProps.PutString("intent_delivery", "2");  // 0 = start activity  1 = start service 2 = broadcast

            pluginConfig.PutBundle("PARAM_LIST", intentProps);  //  Go to use the configuration values

            profileConfig.PutBundle("PLUGIN_CONFIG", pluginConfig);

            // Apply the configuration
            DataWedgeUtilities.SendDataWedgeIntentWithExtra("com.symbol.datawedge.api.ACTION", "com.symbol.datawedge.api.SET_CONFIG", profileConfig, true, Constants.dwSetConfigCommand);
        }
    }

    /// <summary>
    /// Shared DataWedge names. The profile name and intent action must stay in step with the code
    /// that creates and reads the profile.
    /// </summary>
    static class Constants
    {
        /**************************************************************************************************
        *
        *  The below values may need to be changed for your particular application.
        *
        **************************************************************************************************/

        public static string packageName = "cloud.welnora.selfservicemonitor";


        /// <summary>
        /// the Intent action tha will be issued when the DataWedge profile is created
        /// </summary>
        public static string entryPointAction = "android.intent.action.MAIN";

        /// <summary>
        /// The value that will be used for the DataWedge profile's Intent action property.
        /// </summary>
        public static string dwactionSelfServiceMonitorA = "cloud.welnora.selfservicemonitor.ACTION";

        /// <summary>
        /// The name of the DataWedge profile that the app will install.
        /// </summary>
        public static string dwProfileName = "SelfServiceMonitor";

        /**************************************************************************************************
        *
        *  The below values may need to be changed if other API versions are used by DataWedge.
        *
        **************************************************************************************************/


        /// <summary>
        /// The extra key containing the data in the broadcast intent.
        /// </summary>
        public static string dwdata = "com.symbol.datawedge.data_string";

        /// <summary>
        /// Value used in the SET_CONFIG.
        /// </summary>
        public static string dwSetConfigCommand = "SET_CONFIG";

        /// <summary>
        /// Full DW API for sending a message to the service.
        /// </summary>
        public static string dwction = "com.symbol.datawedge.api.ACTION";

        /// <summary>
        /// Value used in setting the barcode scanner input plugin (which controls capture of scan and its subsequent emdebeding in Intent) on and off.
        /// </summary>
        public static string dwScannerInputPlugin = "com.symbol.datawedge.api.SCANNER_INPUT_PLUGIN";

        /// <summary>
        /// Value used to disable Scanner Input Plugin. Equvalent to Disable Scanner UI button in UI.
        /// </summary>
        public static string dwSuspendScanner = "DISABLE_PLUGIN";

        /// <summary>
        /// Value used to enable Scanner Input Plugin. Equvalent to Enable Scanner UI button in UI.
        /// </summary>
        public static string dwResumeScanner = "ENABLE_PLUGIN";
    }
}
