/*
 * Puts a custom web view client into the Android renderer for AuthWebView, which the assembly
 * attribute registers for that control. The client cancels any load that meets an SSL error, and
 * sends failed main-frame loads to the app's login callback with an error flag.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Webkit;
using SelfServiceMonitor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Platform;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SelfServiceMonitor.Controls.AuthWebView), typeof(SelfServiceMonitor.Droid.Renderers.AuthWebViewRenderer))]
namespace SelfServiceMonitor.Droid.Renderers
{
    public class AuthWebViewRenderer : WebViewRenderer
    {
        public AuthWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            // The client is set when the renderer first receives an element, not again on later
            // element swaps.
            if (e.OldElement == null)
            {
                Control.SetWebViewClient(new SslIgnoreWebViewClient(this));
            }
        }
    }

    internal class SslIgnoreWebViewClient : FormsWebViewClient
    {
        public SslIgnoreWebViewClient(WebViewRenderer renderer) : base(renderer)
        {
        }

        public override void OnReceivedSslError(Android.Webkit.WebView view, SslErrorHandler handler, Android.Net.Http.SslError error)
        {
            // Cancelling rejects the connection, so a page with a certificate problem never loads
            // and no prompt is shown.
            handler.Cancel();
        }

        public override void OnReceivedError(Android.Webkit.WebView view, IWebResourceRequest request, WebResourceError error)
        {
            // Redirects a failed main-frame load to the login callback with an error flag, unless the failing
            // URL is already on the app scheme, which would otherwise loop.
            if (request.IsForMainFrame && request.Url?.ToString()?.StartsWith("selfservicemonitor") == false)
            {
                view.LoadUrl("selfservicemonitor://logincallback?error");
            }
        }
    }
}
