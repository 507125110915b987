/*
 * Handles the selfservicemonitor: scheme redirect that ends a browser login, passing the full
 * redirect URI to every Callbacks subscriber. Then it finishes itself and brings MainActivity
 * forward.
 */
using System;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.OS;

namespace SelfServiceMonitor.Droid
{
    [Activity(Label = "OidcCallbackActivity", Exported = true)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "selfservicemonitor")]
    public class OidcCallbackActivity : Activity
    {
        public static event Action<string> Callbacks;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Callbacks?.Invoke(Intent.DataString);

            Finish();

            // Prevent launching a new activity instance by a Chrome custom tab
            var intent = new Intent(this, typeof(MainActivity));

            // ClearTop with SingleTop reuses a running MainActivity instead of creating a new one,
            // removing activities above it.
            intent.SetFlags(ActivityFlags.ClearTop
                | ActivityFlags.SingleTop);

            StartActivity(intent);
        }
    }
}
