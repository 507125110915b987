// Part of the Android stand-in: the headless Xamarin.Forms platform that Forms.Init installs. Its main thread
// is the host's UI loop; it keeps Application.Properties in the app's data folder, turns Forms alerts, action
// sheets and prompts into dialogs on the phone's screen, tells pages when they appear and disappear, lays them
// out at the screen's size and gives web views their renderer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace HeadlessAndroid
{
    public static class HeadlessForms
    {
        static readonly object Subscriber = new object();
        static readonly ConditionalWeakTable<WebView, WebViewRenderer> Renderers = new ConditionalWeakTable<WebView, WebViewRenderer>();
        static readonly PropertyInfo IsPlatformEnabled =
            typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        static List<Page> _appeared = new List<Page>();
        static bool _landscape;

        public static Application Application { get; private set; }

        internal static bool Paused { get; set; }

        /// <summary>The screen in device-independent units.</summary>
        public static Size ScreenSize
        {
            get
            {
                var (w, h) = AndroidSystem.Tablet ? (800d, 1280d) : (411d, 891d);
                return _landscape ? new Size(h, w) : new Size(w, h);
            }
        }

        static double Density => AndroidSystem.Tablet ? 2 : 2.625;

        internal static void Install(IReadOnlyList<string> flags)
        {
            // Loaded now so that DependencyService finds its resource loader (merged XAML resource dictionaries).
            _ = typeof(Xamarin.Forms.Xaml.Extensions).Assembly;
            // As in a new process, DependencyService looks through the loaded assemblies again
            // (whatever ran before in this process may have made it look too early).
            typeof(DependencyService).GetField("s_initialized", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)?.SetValue(null, false);
            Device.PlatformServices = new PlatformServices();
            Xamarin.Essentials.FileSystem.AppDataDirectory = AndroidSystem.DataDirectory;
            Device.Info = new ScreenInfo();
            Device.SetIdiom(AndroidSystem.Tablet ? TargetIdiom.Tablet : TargetIdiom.Phone);
            Device.SetFlags(flags);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesStore>();
            try
            {
                Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            }
            catch (Exception e)
            {
                AndroidSystem.Log("renderer registration failed: " + e.Message);
            }
            MessagingCenter.Unsubscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (_, a) => AndroidSystem.Dialogs.Show(new AlertDialog(a)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (_, a) => AndroidSystem.Dialogs.Show(new ActionSheet(a)));
            MessagingCenter.Subscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName, (_, a) => AndroidSystem.Dialogs.Show(new Prompt(a)));
            UiLoop.Main.AfterWork -= Refresh;
            UiLoop.Main.AfterWork += Refresh;
            ApplyScreen();
        }

        /// <summary>The phone is switched off: Xamarin.Forms is left without a platform, as before Forms.Init.</summary>
        public static void Uninstall()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName);
            if (UiLoop.Main != null)
                UiLoop.Main.AfterWork -= Refresh;
            if (Forms.IsInitialized)
            {
                Device.PlatformServices = null;
                Ticker.SetDefault(null);
                Forms.Reset();
            }
            if (Application != null && Application.Current == Application)
                Application.Current = null;
            Application = null;
        }

        internal static void Load(Application application)
        {
            Application = application;
            _appeared = new List<Page>();
            Paused = false;
        }

        /// <summary>Rotates the phone or switches between phone and tablet screens.</summary>
        public static void SetScreen(bool tablet, bool landscape)
        {
            AndroidSystem.Tablet = tablet;
            _landscape = landscape;
            if (Forms.IsInitialized)
            {
                Device.SetIdiom(tablet ? TargetIdiom.Tablet : TargetIdiom.Phone);
                ApplyScreen();
                Refresh();
            }
        }

        public static bool Landscape => _landscape;

        static void ApplyScreen()
        {
            Xamarin.Essentials.DeviceInfo.Idiom = AndroidSystem.Tablet ? Xamarin.Essentials.DeviceIdiom.Tablet : Xamarin.Essentials.DeviceIdiom.Phone;
            var size = ScreenSize;
            Xamarin.Essentials.DeviceDisplay.MainDisplayInfo = new Xamarin.Essentials.DisplayInfo(size.Width * Density, size.Height * Density, Density,
                _landscape ? Xamarin.Essentials.DisplayOrientation.Landscape : Xamarin.Essentials.DisplayOrientation.Portrait);
            if (Device.Info is ScreenInfo info)
                info.CurrentOrientation = _landscape ? DeviceOrientation.Landscape : DeviceOrientation.Portrait;
        }

        /// <summary>The page that has the window: the top modal page, else the main page.</summary>
        public static Page RootPage =>
            Application == null ? null : Application.NavigationProxy.ModalStack.LastOrDefault() ?? Application.MainPage;

        public static IReadOnlyList<Page> Popups => PopupNavigation.Instance.PopupStack;

        /// <summary>The page and the pages it shows: navigation page → current page, flyout → detail (and flyout), tabs → current tab.</summary>
        public static IEnumerable<Page> Chain(Page page)
        {
            while (page != null)
            {
                yield return page;
                switch (page)
                {
                    case FlyoutPage f:
                        if (f.Flyout != null)
                            foreach (var p in Chain(f.Flyout))
                                yield return p;
                        page = f.Detail;
                        break;
                    case IPageContainer<Page> c:
                        page = c.CurrentPage;
                        break;
                    default:
                        page = null;
                        break;
                }
            }
        }

        static List<Page> VisiblePages()
        {
            var pages = Chain(RootPage).ToList();
            foreach (var popup in Popups)
                pages.AddRange(Chain(popup));
            return pages;
        }

        /// <summary>After main-thread work: pages that came on screen appear, pages that left disappear; web views get renderers.</summary>
        internal static void Refresh()
        {
            if (Application == null || Paused)
                return;
            var visible = VisiblePages();
            foreach (var gone in _appeared.Where(p => !visible.Contains(p)).ToList())
                gone.SendDisappearing();
            var bounds = new Rectangle(Point.Zero, ScreenSize);
            foreach (var page in visible)
            {
                // What a renderer does: the page is on the platform, so its queued alerts and the like go out.
                if (!(bool)IsPlatformEnabled.GetValue(page))
                    IsPlatformEnabled.SetValue(page, true);
                if (page.Bounds != bounds && (page.Parent is Application || page.Parent == null || page is Rg.Plugins.Popup.Pages.PopupPage || page.Parent is Page))
                    page.Layout(bounds);
                page.SendAppearing();
            }
            _appeared = visible;
            foreach (var page in visible)
                AttachRenderers(page);
        }

        /// <summary>The activity pauses: the pages on screen disappear (Xamarin.Forms' SendDisappearingEventOnPause).</summary>
        internal static void Pause()
        {
            foreach (var page in _appeared.AsEnumerable().Reverse())
                page.SendDisappearing();
            _appeared = new List<Page>();
            Paused = true;
        }

        static void AttachRenderers(Element element)
        {
            if (element is WebView web && !Renderers.TryGetValue(web, out _))
            {
                var type = Registrar.Registered.GetHandlerTypeForObject(web);
                var renderer = type != null && typeof(WebViewRenderer).IsAssignableFrom(type)
                    ? (WebViewRenderer)Activator.CreateInstance(type, (global::Android.Content.Context)AndroidSystem.TopActivity)
                    : new WebViewRenderer(AndroidSystem.TopActivity);
                Renderers.Add(web, renderer);
                renderer.SetElement(web);
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                AttachRenderers(child);
        }

        /// <summary>The Android web view that shows a Forms WebView (null before it is on screen).</summary>
        public static global::Android.Webkit.WebView NativeWebView(WebView view) =>
            Renderers.TryGetValue(view, out var r) ? r.Control : null;

        /// <summary>Back closes an open side menu (the drawer), else goes to the page on top.</summary>
        internal static bool SendBackButtonPressed()
        {
            var flyout = Chain(RootPage).OfType<FlyoutPage>().FirstOrDefault(f => f.IsPresented);
            if (flyout != null)
            {
                flyout.IsPresented = false;
                return true;
            }
            return RootPage?.SendBackButtonPressed() ?? false;
        }

        sealed class AlertDialog : ScreenDialog
        {
            readonly AlertArguments _a;
            public AlertDialog(AlertArguments a) => _a = a;
            public override string Title => _a.Title;
            public override string Message => _a.Message;
            public override IReadOnlyList<string> Buttons => new[] { _a.Cancel, _a.Accept }.Where(b => b != null).ToList();
            public override void Press(string button) { AndroidSystem.Dialogs.Remove(this); _a.SetResult(button == _a.Accept); }
            public override void Cancel() { AndroidSystem.Dialogs.Remove(this); _a.SetResult(false); }
        }

        sealed class ActionSheet : ScreenDialog
        {
            readonly ActionSheetArguments _a;
            public ActionSheet(ActionSheetArguments a) => _a = a;
            public override string Title => _a.Title;
            public override string Message => null;
            public override IReadOnlyList<string> Buttons =>
                (_a.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { _a.Destruction, _a.Cancel }).Where(b => b != null).ToList();
            public override void Press(string button) { AndroidSystem.Dialogs.Remove(this); _a.SetResult(button); }
            public override void Cancel() { AndroidSystem.Dialogs.Remove(this); _a.SetResult(_a.Cancel); }
        }

        sealed class Prompt : ScreenDialog
        {
            readonly PromptArguments _a;
            public Prompt(PromptArguments a) { _a = a; HasInput = true; Input = a.InitialValue ?? ""; }
            public override string Title => _a.Title;
            /// <summary>
            /// The placeholder is added after the message in brackets, where Android shows it as
            /// the hint inside the prompt's text field.
            /// </summary>
            public override string Message => _a.Message + (string.IsNullOrEmpty(_a.Placeholder) ? "" : $" [{_a.Placeholder}]");
            public override IReadOnlyList<string> Buttons => new[] { _a.Cancel, _a.Accept }.Where(b => b != null).ToList();
            public override void Press(string button) { AndroidSystem.Dialogs.Remove(this); _a.SetResult(button == _a.Accept ? Input : null); }
            public override void Cancel() { AndroidSystem.Dialogs.Remove(this); _a.SetResult(null); }
        }

        sealed class ScreenInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(ScreenSize.Width * Density, ScreenSize.Height * Density);
            public override Size ScaledScreenSize => ScreenSize;
            public override double ScalingFactor => Density;
        }

        /// <summary>Animations end at once: the ticker finishes them on the next turn of the loop (a repeating one once a second).</summary>
        sealed class InstantTicker : Ticker
        {
            bool _posted;
            long _lastRound;
            int _rounds;

            protected override void EnableTimer()
            {
                if (_posted) return;
                _posted = true;
                var now = Environment.TickCount64;
                // Unlike Android's ticker, which fires once a frame, each request finishes the
                // animation on the next loop turn. Requests less than 100 ms apart raise the
                // count, and a gap of 100 ms or more resets it to 0. Once a run of such requests
                // pushes the count past 20, as with an animation that keeps restarting, each
                // finish is put off by one second.
                _rounds = now - _lastRound < 100 ? _rounds + 1 : 0;
                _lastRound = now;
                void Finish() { _posted = false; SendFinish(); }
                if (_rounds > 20) UiLoop.Main.PostDelayed(TimeSpan.FromSeconds(1), Finish);
                else UiLoop.Main.Post(Finish);
            }

            /// <summary>
            /// Empty here, so a finish already posted still runs after the timer is disabled,
            /// whereas Android's ticker stops its frame callbacks.
            /// </summary>
            protected override void DisableTimer() { }
        }

        sealed class SystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// Always an empty dictionary, so the Device.Styles keys that the Android provider
            /// fills with text styles find nothing here.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>Application.Properties, kept in the app's data folder.</summary>
        sealed class PropertiesStore : IDeserializer
        {
            static string File => Path.Combine(AndroidSystem.DataDirectory, "PropertyStore.forms");

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                IDictionary<string, object> result = null;
                if (System.IO.File.Exists(File))
                    try
                    {
                        using var stream = System.IO.File.OpenRead(File);
                        result = (IDictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>)).ReadObject(stream);
                    }
                    catch (SerializationException)
                    {
                    }
                return Task.FromResult(result ?? new Dictionary<string, object>());
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                Directory.CreateDirectory(AndroidSystem.DataDirectory);
                using (var stream = System.IO.File.Create(File))
                    new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(stream, new Dictionary<string, object>(properties));
                return Task.CompletedTask;
            }
        }

        sealed class PlatformServices : IPlatformServices
        {
            static readonly System.Net.Http.HttpClient Http = new System.Net.Http.HttpClient();

            public bool IsInvokeRequired => !UiLoop.Main.IsCurrent;

            /// <summary>
            /// Fixed at Light, whereas on Android Xamarin.Forms reports Dark when the system's
            /// night mode is on.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => UiLoop.Main.Post(action);

            public Ticker CreateTicker() => new InstantTicker();

            static bool _loaded;

            /// <summary>The app's assemblies, as installed with it: the launcher's assembly and what it references, loaded.</summary>
            public Assembly[] GetAssemblies()
            {
                if (!_loaded && AndroidSystem.Launched != null)
                {
                    _loaded = true;
                    var seen = new HashSet<string>();
                    var todo = new Stack<Assembly>(new[] { AndroidSystem.Launched });
                    while (todo.Count > 0)
                        foreach (var name in todo.Pop().GetReferencedAssemblies())
                            if (seen.Add(name.Name) && !name.Name.StartsWith("System") && !name.Name.StartsWith("Microsoft"))
                                try { todo.Push(Assembly.Load(name)); } catch (IOException) { }
                }
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            /// <summary>Android's text appearance sizes in device-independent units.</summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small => 14,
                NamedSize.Medium => 17,
                NamedSize.Large => 22,
                NamedSize.Body => 16,
                NamedSize.Caption => 12,
                NamedSize.Header => 96,
                NamedSize.Title => 24,
                NamedSize.Subtitle => 16,
                _ => 14,
            };

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
                uri.IsFile ? System.IO.File.OpenRead(uri.LocalPath) : await Http.GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => new Storage();

            public void OpenUriAction(Uri uri) =>
                AndroidSystem.StartActivity(AndroidSystem.Application, new global::Android.Content.Intent(global::Android.Content.Intent.ActionView).SetData(global::Android.Net.Uri.Parse(uri.ToString())));

            public void StartTimer(TimeSpan interval, Func<bool> callback) => UiLoop.Main.StartTimer(interval, callback);

            public void QuitApplication() => AndroidSystem.Shutdown();

            /// <summary>A rough text size: 8 units a character, one line.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // Only Label, Button and Entry text is measured, and font, wrapping and the height
                // constraint are ignored, unlike Android, which measures the native view. For
                // example, a 10-character label with enough room gives 96 by 20, and any Button or
                // Entry is 48 high.
                var text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? "";
                var width = Math.Min(double.IsInfinity(widthConstraint) ? double.MaxValue : widthConstraint, 8 * text.Length + 16);
                return new SizeRequest(new Size(width, view is Button || view is Entry ? 48 : 20));
            }
        }

        sealed class Storage : IIsolatedStorageFile
        {
            static string Full(string path) => Path.Combine(AndroidSystem.DataDirectory, "isolated", path);

            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(System.IO.File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }
    }
}
