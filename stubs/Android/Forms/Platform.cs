// Stands for Xamarin.Forms.Platform.Android (FormsAppCompatActivity, Forms.Init, the renderer bases 009 derives
// from): Forms.Init installs the headless platform (HeadlessAndroid.HeadlessForms), LoadApplication hands the
// app to its window, and web views get a renderer whose native control is Android.Webkit.WebView.
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using global::Android.Content;
using global::Android.OS;
using HeadlessAndroid;

namespace Xamarin.Forms
{
    /// <summary>Registers a renderer for a view type ([assembly: ExportRenderer]); the headless platform honours it for web views.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        static string[] _flags = Array.Empty<string>();

        public static bool IsInitialized { get; private set; }

        /// <summary>Must come before Init, as in Xamarin.Forms.</summary>
        public static void SetFlags(params string[] flags)
        {
            if (IsInitialized)
                throw new InvalidOperationException("SetFlags must be called before Init");
            _flags = flags ?? Array.Empty<string>();
        }

        /// <summary>
        /// The context and bundle are ignored in this stub; only the flags reach the headless
        /// platform, while Xamarin.Forms sets itself up from the activity.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            HeadlessForms.Install(_flags);
            IsInitialized = true;
        }

        /// <summary>For a new phone in the same process (the host's tests): Forms may be set up again.</summary>
        internal static void Reset() => IsInitialized = false;
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application _application;
        bool _started;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected override void OnCreate(Bundle savedInstanceState) => base.OnCreate(savedInstanceState);

        protected void LoadApplication(Application application)
        {
            if (!Forms.IsInitialized)
                throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before LoadApplication.");
            _application = application ?? throw new ArgumentNullException(nameof(application));
            Xamarin.Forms.Application.Current = application;
            SetContentView(new global::Android.Views.View());
            HeadlessForms.Load(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!_started)
            {
                _started = true;
                _application?.SendStart();
            }
            else
                _application?.SendResume();
        }

        protected override void OnResume()
        {
            base.OnResume();
            HeadlessForms.Paused = false;
        }

        protected override void OnPause()
        {
            HeadlessForms.Pause();
            base.OnPause();
        }

        protected override void OnStop()
        {
            base.OnStop();
            _application?.SendSleep();
        }

        protected override void OnDestroy() => base.OnDestroy();

        protected override void OnNewIntent(Intent intent) => base.OnNewIntent(intent);

        /// <summary>The page on top (the top modal page, else the main page) gets Back first; unhandled, Android's own handling runs.</summary>
        [Obsolete]
        public override void OnBackPressed()
        {
            if (HeadlessForms.SendBackButtonPressed())
                return;
            base.OnBackPressed();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    /// <summary>
    /// In this stub, the renderer is a plain object holding the element and the native control; in
    /// Xamarin.Forms, a renderer is itself an Android view group.
    /// </summary>
    public abstract class ViewRenderer<TView, TNativeView> where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) => Context = context;

        protected Context Context { get; }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control) => Control = control;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= ElementPropertyChanged;
            Element = (TView)element;
            if (Element != null) Element.PropertyChanged += ElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
        }

        void ElementPropertyChanged(object sender, PropertyChangedEventArgs e) => OnElementPropertyChanged(sender, e);

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    /// <summary>Renders a Xamarin.Forms WebView with an Android web view: source, navigation events and scripts.</summary>
    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>, IWebViewDelegate
    {
        public WebViewRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                SetNativeControl(new global::Android.Webkit.WebView(Context));
                Control.SetWebViewClient(new FormsWebViewClient(this));
            }
            if (e.OldElement is IWebViewController old)
            {
                old.EvaluateJavaScriptRequested -= Evaluate;
                old.EvalRequested -= Eval;
                old.ReloadRequested -= Reload;
            }
            if (e.NewElement is IWebViewController controller)
            {
                controller.EvaluateJavaScriptRequested += Evaluate;
                controller.EvalRequested += Eval;
                controller.ReloadRequested += Reload;
                Load();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
                Load();
        }

        void Load() => Element?.Source?.Load(this);

        void Reload(object sender, EventArgs e) => Load();

        void Eval(object sender, Xamarin.Forms.Internals.EvalRequested e) => Control.EvaluateJavascript(e.Script);

        Task<string> Evaluate(string script) => Task.FromResult(Control.EvaluateJavascript(script));

        /// <summary>Navigating is raised first; a cancelled navigation is not loaded.</summary>
        public void LoadUrl(string url)
        {
            if (!SendNavigating(url, WebNavigationEvent.NewPage))
                Control.LoadUrl(url);
        }

        public void LoadHtml(string html, string baseUrl) =>
            Control.LoadDataWithBaseURL(baseUrl, html, "text/html", "UTF-8", null);

        /// <summary>Raises the element's Navigating; true if the app cancelled it.</summary>
        internal bool SendNavigating(string url, WebNavigationEvent navigationEvent)
        {
            if (Element == null)
                return true;
            var args = new WebNavigatingEventArgs(navigationEvent, new UrlWebViewSource { Url = url }, url);
            ((IWebViewController)Element).SendNavigating(args);
            return args.Cancel;
        }

        internal void SendNavigated(string url, WebNavigationResult result)
        {
            if (Element == null)
                return;
            ((IWebViewController)Element).SendNavigated(
                new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, result));
        }
    }

    /// <summary>Turns the Android web view's client calls into the Xamarin.Forms WebView's Navigating and Navigated events.</summary>
    public class FormsWebViewClient : global::Android.Webkit.WebViewClient
    {
        readonly WebViewRenderer _renderer;

        public FormsWebViewClient(WebViewRenderer renderer) => _renderer = renderer;

        public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, global::Android.Webkit.IWebResourceRequest request) =>
            _renderer.SendNavigating(request.Url.ToString(), WebNavigationEvent.NewPage);

        public override void OnPageFinished(global::Android.Webkit.WebView view, string url) =>
            _renderer.SendNavigated(url, WebNavigationResult.Success);

        public override void OnReceivedError(global::Android.Webkit.WebView view, global::Android.Webkit.IWebResourceRequest request, global::Android.Webkit.WebResourceError error)
        {
            // Because the stub request always claims the main frame, every load error here becomes
            // a failed Navigated.
            if (request.IsForMainFrame)
                _renderer.SendNavigated(request.Url.ToString(), WebNavigationResult.Failure);
        }
    }
}
