// Stands for the AndroidX bindings 009 uses: window insets (AndroidX.Core.View / .Graphics), NotificationCompat
// (AndroidX.Core.App) and Custom Tabs (AndroidX.Browser.CustomTabs), whose browser is HeadlessAndroid.CustomTab.
using Android.App;
using Android.Content;
using HeadlessAndroid;

namespace AndroidX.Core.Graphics
{
    public class Insets : Java.Lang.Object
    {
        public Insets(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }
}

namespace AndroidX.Core.View
{
    public interface IOnApplyWindowInsetsListener
    {
        WindowInsetsCompat OnApplyWindowInsets(Android.Views.View v, WindowInsetsCompat insets);
    }

    /// <summary>The phone's insets in pixels: a status bar on top, a navigation bar below, no keyboard shown.</summary>
    public class WindowInsetsCompat : Java.Lang.Object
    {
        public static class Type
        {
            public static int StatusBars() => 1;
            public static int NavigationBars() => 2;
            public static int SystemBars() => 1 | 2;
            public static int Ime() => 8;
            public static int DisplayCutout() => 128;
        }

        public static WindowInsetsCompat Consumed { get; } = new WindowInsetsCompat();

        internal static WindowInsetsCompat Current => new WindowInsetsCompat { _statusBar = 63, _navigationBar = 126 };

        int _statusBar, _navigationBar;

        /// <summary>
        /// In this stub, left and right are always 0 and only the status and navigation bar bits
        /// count, so a cutout or IME mask gives zero insets; AndroidX returns the window's real
        /// insets.
        /// </summary>
        public AndroidX.Core.Graphics.Insets GetInsets(int typeMask) => new AndroidX.Core.Graphics.Insets(0,
            (typeMask & Type.StatusBars()) != 0 ? _statusBar : 0, 0,
            (typeMask & Type.NavigationBars()) != 0 ? _navigationBar : 0);

        /// <summary>
        /// Fixed answers in this stub: a mask with the IME bit is never visible, and otherwise any
        /// system bar bit counts as visible; AndroidX reports the window's actual state.
        /// </summary>
        public bool IsVisible(int typeMask) => (typeMask & Type.Ime()) == 0 && (typeMask & Type.SystemBars()) != 0;
    }

    public static class ViewCompat
    {
        public static void SetOnApplyWindowInsetsListener(Android.Views.View v, IOnApplyWindowInsetsListener listener) =>
            AndroidSystem.InsetsListeners[v] = listener;

        public static void RequestApplyInsets(Android.Views.View view)
        {
            if (AndroidSystem.InsetsListeners.TryGetValue(view, out var listener))
                listener.OnApplyWindowInsets(view, WindowInsetsCompat.Current);
        }
    }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification _n = new Notification();

            public Builder(Context context, string channelId) => _n.ChannelId = channelId;

            public Builder SetContentTitle(string title) { _n.Title = title; return this; }
            public Builder SetContentText(string text) { _n.Text = text; return this; }
            /// <summary>
            /// The icon, show-when flag and sound are ignored in this stub, unlike AndroidX, which
            /// puts them on the notification.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetAutoCancel(bool autoCancel) { _n.AutoCancel = autoCancel; return this; }
            public Builder SetShowWhen(bool show) => this;
            public Builder SetContentIntent(PendingIntent intent) { _n.ContentIntent = intent; return this; }
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Notification Build() => _n;
        }
    }
}

namespace AndroidX.Browser.CustomTabs
{
    public class CustomTabsSession : Java.Lang.Object
    {
    }

    /// <summary>Binds to the browser's custom-tabs service; the session stays null until bound, and nothing binds it.</summary>
    public class CustomTabsActivityManager : Java.Lang.Object
    {
        public CustomTabsActivityManager(Activity parentActivity) { }

        public CustomTabsSession Session => null;
    }

    public class CustomTabsIntent : Java.Lang.Object
    {
        CustomTabsIntent() { }

        public Intent Intent { get; } = new Intent(Intent.ActionView);

        /// <summary>Opens the url in the phone's browser (HeadlessAndroid.CustomTab).</summary>
        public void LaunchUrl(Context context, Android.Net.Uri url)
        {
            Intent.SetData(url);
            AndroidSystem.OpenBrowser(Intent);
        }

        public class Builder : Java.Lang.Object
        {
            public Builder(CustomTabsSession session) { }

            /// <summary>
            /// These builder options do nothing in this stub; AndroidX applies them to the custom
            /// tab.
            /// </summary>
            public Builder SetToolbarColor(int color) => this;
            public Builder SetShowTitle(bool showTitle) => this;
            public Builder EnableUrlBarHiding() => this;
            public Builder SetStartAnimations(Context context, int enterResId, int exitResId) => this;
            public Builder SetExitAnimations(Context context, int enterResId, int exitResId) => this;
            public CustomTabsIntent Build() => new CustomTabsIntent();
        }
    }
}
