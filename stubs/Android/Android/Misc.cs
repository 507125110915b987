// Stands for the smaller Mono.Android namespaces 009 uses: Android.Resource ids, Android.Runtime, Android.Util,
// Android.Views (window and view state), Android.Graphics.Color, Android.Net.Uri, Android.Widget.Toast.
using System;
using Android.Content;
using HeadlessAndroid;

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Content = 16908290;
        }

        public static class Animation
        {
            public const int SlideInLeft = 17432578;
            public const int SlideOutRight = 17432579;
        }
    }
}

namespace Android.Runtime
{
    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e) => Exception = e;

        public bool Handled { get; set; }

        public Exception Exception { get; }
    }

    public static class AndroidEnvironment
    {
        /// <summary>Raised for an exception that reaches the UI loop; unless a handler marks it handled the app crashes.</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static bool RaiseUnhandled(Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) => FullName = fullName;

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }

    public static class ResourceIdManager
    {
        /// <summary>Resource ids are fixed at build time here; nothing to update.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>Writes to the phone's log (the host's standard error).</summary>
        public static int Error(string tag, string msg)
        {
            Console.Error.WriteLine($"E/{tag}: {msg}");
            // Always 0 here; Android returns the number of bytes written to the log.
            return 0;
        }
    }
}

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
    }

    [Flags]
    public enum WindowManagerFlags
    {
        TranslucentStatus = 0x4000000,
        TranslucentNavigation = 0x8000000,
        DrawsSystemBarBackgrounds = int.MinValue,
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LayoutStable = 0x100,
        LayoutHideNavigation = 0x200,
        LayoutFullscreen = 0x400,
        LightStatusBar = 0x2000,
    }

    [Flags]
    public enum StatusBarVisibility
    {
        Visible = 0,
    }

    public class View : Java.Lang.Object
    {
        public StatusBarVisibility SystemUiVisibility { get; set; }

        public (int Left, int Top, int Right, int Bottom) Padding { get; private set; }

        public void SetPadding(int left, int top, int right, int bottom) => Padding = (left, top, right, bottom);
    }

    public class Window : Java.Lang.Object
    {
        internal Window() { }

        public WindowManagerFlags Flags { get; private set; }

        public Graphics.Color StatusBarColor { get; private set; }

        public bool DecorFitsSystemWindows { get; private set; } = true;

        public View DecorView { get; } = new View();

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;

        public void SetStatusBarColor(Graphics.Color color) => StatusBarColor = color;

        public void SetDecorFitsSystemWindows(bool decorFitsSystemWindows) => DecorFitsSystemWindows = decorFitsSystemWindows;
    }
}

namespace Android.Graphics
{
    public readonly struct Color
    {
        readonly int _argb;

        Color(int argb) => _argb = argb;

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public static Color Argb(int alpha, int red, int green, int blue) =>
            new Color((alpha & 0xff) << 24 | (red & 0xff) << 16 | (green & 0xff) << 8 | (blue & 0xff));

        public static Color Rgb(int red, int green, int blue) => Argb(255, red, green, blue);

        public static implicit operator int(Color color) => color._argb;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string _text;

        Uri(string text) => _text = text;

        public string Scheme => _text.IndexOf(':') is var i and > 0 ? _text.Substring(0, i) : null;

        public static Uri Parse(string uriString) => new Uri(uriString);

        /// <summary>scheme:ssp#fragment, as Android builds an opaque uri.</summary>
        public static Uri FromParts(string scheme, string ssp, string fragment) =>
            new Uri(scheme + ":" + ssp + (fragment != null ? "#" + fragment : ""));

        public override string ToString() => _text;
    }
}

namespace Android.Net.Http
{
    public class SslError : Java.Lang.Object
    {
        public SslError(string url) => Url = url;

        public string Url { get; }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        readonly string _text;

        Toast(string text) => _text = text;

        /// <summary>
        /// The context and duration are ignored here; on Android the duration decides how long the
        /// toast stays on screen.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        /// <summary>The host prints the toast once, under the next screen.</summary>
        public void Show() => AndroidSystem.ShowToast(_text);
    }
}
