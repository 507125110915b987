/*
 * Runs an OIDC client login in a Chrome Custom Tab. InvokeAsync builds and launches the tab at the
 * start URL, then returns a task that stays pending until the custom-scheme redirect arrives. The
 * redirect arrives through the static OidcCallbackActivity.Callbacks event: the subscribed handler
 * unsubscribes itself and completes BrowserInvokedTcs with the redirect URL. TryCancel
 * unsubscribes and cancels that task. Because _callback and BrowserInvokedTcs are single fields,
 * each instance tracks only one pending login at a time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Net;
using AndroidX.Browser.CustomTabs;
using IdentityModel.OidcClient.Browser;
using SelfServiceMonitor;
using SelfServiceMonitor.Infrastructure;
using Xamarin.Forms;
using Activities = Android.App;

[assembly: Dependency(typeof(SelfServiceMonitor.Droid.ChromeCustomTabsBrowser))]
namespace SelfServiceMonitor.Droid
{
    public class ChromeCustomTabsBrowser : IBrowser, IBrowserExtra
    {
        private readonly Activities.Activity _context;
        private readonly CustomTabsActivityManager _manager;

        private readonly Guid _guid;
        private CancellationToken _ct;

        // A callback function fires what done is finished.
        private Action<string> _callback;

        public TaskCompletionSource<BrowserResult> BrowserInvokedTcs { get; private set; }

        public ChromeCustomTabsBrowser()
        {
            // Captured once, so every tab this instance launches uses the activity that was
            // topmost at construction.
            _context = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity; // topmost activity
            _manager = new CustomTabsActivityManager(_context);

            _guid = Guid.NewGuid();
        }

        public Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = new CancellationToken())
        {
            // The tab is tied to the manager's session, and its look is fixed here rather than
            // taken from options.
            var tabsIntentBuilder = new CustomTabsIntent.Builder(_manager.Session)
                .SetToolbarColor(Android.Graphics.Color.Argb(255, 0, 0, 0))
                .SetShowTitle(false)
                .EnableUrlBarHiding()
                .SetStartAnimations(_context, Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight)
                .SetExitAnimations(_context, Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);

            var tabsIntent = tabsIntentBuilder.Build();

            tabsIntent.Intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.NewTask | ActivityFlags.ClearTop | ActivityFlags.NoHistory);

            _ct = cancellationToken;

            _callback = null;
            // The handler reads BrowserInvokedTcs when it fires, not when it is created, so it
            // completes the source created below.
            _callback = (url) => {

                // Unsubscribing first stops a later redirect from reaching this login again;
                // TrySetResult would ignore a second completion anyway.
                UnsubscribeFromCallback();
                BrowserInvokedTcs.TrySetResult(new BrowserResult() { Response = url });
            };

            // Because Chrome app will send a callback through OidcCallbackActivity, whose work is asynchronous, we have to pre-subscribe to its callback event.
            SubscribeToCallback();

            BrowserInvokedTcs = new TaskCompletionSource<BrowserResult>();

            tabsIntent.LaunchUrl(_context, Android.Net.Uri.Parse(options.StartUrl));

            return BrowserInvokedTcs.Task;
        }

        private void SubscribeToCallback()
        {
            OidcCallbackActivity.Callbacks += _callback;
        }

        private void UnsubscribeFromCallback()
        {
            OidcCallbackActivity.Callbacks -= _callback;
            _callback = null;
        }

        /// <summary>
        /// The null checks make repeat calls, or calls with no login pending, do nothing; clearing
        /// the source lets the next InvokeAsync start fresh.
        /// </summary>
        public void TryCancel()
        {
            if (_callback != null)
            {
                UnsubscribeFromCallback();
            }

            if (BrowserInvokedTcs != null)
            {
                BrowserInvokedTcs.TrySetCanceled();
                BrowserInvokedTcs = null;
            }
        }
    }
}
