// Part of the Android stand-in: a small DataWedge (the barcode scanner service of the phone). It takes the
// DataWedge API intents (profile list, SET_CONFIG with an intent output plugin, scanner input plugin on/off),
// answers on RESULT_ACTION, and turns a scan into the broadcast the app's profile asks for.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;

namespace HeadlessAndroid
{
    public sealed class DataWedge : BroadcastReceiver
    {
        const string Api = "com.symbol.datawedge.api.";
        readonly Dictionary<string, Bundle> _profiles = new Dictionary<string, Bundle>();
        bool _scannerEnabled = true;

        internal DataWedge()
        {
            // The built-in profile every device has.
            _profiles["Profile0 (default)"] = new Bundle();
            var filter = new IntentFilter(Api + "ACTION");
            AndroidSystem.Broadcasts.Register(null, this, filter, 2);
        }

        public IReadOnlyCollection<string> Profiles => _profiles.Keys;

        public bool ScannerEnabled => _scannerEnabled;

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.HasExtra(Api + "GET_PROFILES_LIST"))
                Reply(new Intent(Api + "RESULT_ACTION").PutExtra(Api + "RESULT_GET_PROFILES_LIST", _profiles.Keys.ToArray()));

            if (intent.HasExtra(Api + "SCANNER_INPUT_PLUGIN"))
            {
                var value = intent.GetStringExtra(Api + "SCANNER_INPUT_PLUGIN");
                if (value == "DISABLE_PLUGIN") _scannerEnabled = false;
                else if (value == "ENABLE_PLUGIN") _scannerEnabled = true;
            }

            if (intent.HasExtra(Api + "SET_CONFIG"))
            {
                var config = intent.GetBundleExtra(Api + "SET_CONFIG");
                var error = SetConfig(config);
                if (intent.GetStringExtra("SEND_RESULT") == "true")
                {
                    var reply = new Intent(Api + "RESULT_ACTION")
                        .PutExtra("COMMAND", Api + "SET_CONFIG")
                        .PutExtra("COMMAND_IDENTIFIER", intent.GetStringExtra("COMMAND_IDENTIFIER"))
                        .PutExtra("RESULT", error == null ? "SUCCESS" : "FAILURE");
                    if (error != null)
                    {
                        var info = new Bundle();
                        info.PutString("RESULT_CODE", error);
                        reply.PutExtra("RESULT_INFO", info);
                    }
                    Reply(reply);
                }
            }
        }

        string SetConfig(Bundle config)
        {
            var name = config?.GetString("PROFILE_NAME");
            if (string.IsNullOrEmpty(name))
                return "PROFILE_NAME_EMPTY";
            var exists = _profiles.ContainsKey(name);
            switch (config.GetString("CONFIG_MODE"))
            {
                case "CREATE_IF_NOT_EXIST":
                    if (!exists) _profiles[name] = new Bundle();
                    break;
                case "OVERWRITE":
                    _profiles[name] = new Bundle();
                    break;
                default:
                    if (!exists) return "PROFILE_NOT_FOUND";
                    break;
            }
            var profile = _profiles[name];
            if (config.GetParcelableArray("APP_LIST") is { } apps)
                profile.PutParcelableArray("APP_LIST", apps);
            // Only the INTENT plugin's PARAM_LIST is stored; other plugins such as BARCODE or
            // KEYSTROKE are ignored here, while real DataWedge applies them too.
            var plugin = config.GetBundle("PLUGIN_CONFIG");
            if (plugin?.GetString("PLUGIN_NAME") == "INTENT" && plugin.GetBundle("PARAM_LIST") is { } param)
                profile.PutBundle("INTENT", param);
            profile.PutString("PROFILE_ENABLED", config.GetString("PROFILE_ENABLED") ?? profile.GetString("PROFILE_ENABLED") ?? "true");
            return null;
        }

        static void Reply(Intent intent) => AndroidSystem.Broadcasts.Send(intent, fromApp: false, fromOtherApp: true);

        /// <summary>
        /// The trigger is pressed over a barcode. It reaches the app only through an enabled profile associated with
        /// the app's package whose intent output broadcasts; returns why not otherwise.
        /// </summary>
        public string Scan(string data)
        {
            if (!_scannerEnabled)
                return "scanner is disabled (scanner input plugin off)";
            var profile = _profiles.Values.FirstOrDefault(p => p.GetString("PROFILE_ENABLED") == "true"
                && p.GetParcelableArray("APP_LIST")?.OfType<Bundle>().Any(a => a.GetString("PACKAGE_NAME") == AndroidSystem.PackageName) == true);
            var output = profile?.GetBundle("INTENT");
            if (output == null || output.GetString("intent_output_enabled") != "true")
                return "no DataWedge profile sends scans to this app";
            if (output.GetString("intent_delivery") != "2")
                return "the app's DataWedge profile does not deliver scans by broadcast";
            // The label type is always QR code here, whatever data is passed, whereas real
            // DataWedge reports the symbology it decoded.
            var scan = new Intent(output.GetString("intent_action"))
                .PutExtra("com.symbol.datawedge.data_string", data)
                .PutExtra("com.symbol.datawedge.source", "scanner")
                .PutExtra("com.symbol.datawedge.label_type", "LABEL-TYPE-QRCODE");
            foreach (var category in (output.GetString("intent_category") ?? "").Split(',').Where(c => c.Length > 0))
                scan.AddCategory(category);
            AndroidSystem.Broadcasts.Send(scan, fromApp: false, fromOtherApp: true);
            return null;
        }
    }
}
