// Stands for Android.Webkit of Mono.Android: WebView (its engine is HeadlessAndroid.WebEngine), WebViewClient,
// the shared CookieManager and the request / error types the client hears.
using System;
using System.Net;
using Android.Content;
using HeadlessAndroid;

namespace Android.Webkit
{
    public class CookieManager : Java.Lang.Object
    {
        public static CookieManager Instance { get; } = new CookieManager();

        /// <summary>The cookies every web view and the browser send.</summary>
        internal CookieContainer Cookies { get; private set; } = new CookieContainer();

        [Obsolete]
        public void RemoveAllCookie() => Cookies = new CookieContainer();
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
        bool IsForMainFrame { get; }
        bool IsRedirect { get; }
    }

    public class WebResourceError : Java.Lang.Object
    {
        internal WebResourceError(string description) => Description = description;

        public string Description { get; }
    }

    public class SslErrorHandler : Java.Lang.Object
    {
        internal bool? Proceeded { get; private set; }

        public void Cancel() => Proceeded = false;

        public void Proceed() => Proceeded = true;
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;

        public virtual void OnPageFinished(WebView view, string url) { }

        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }

        /// <summary>Android cancels the load unless the client proceeds.</summary>
        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, Android.Net.Http.SslError error) => handler.Cancel();
    }

    public class WebView : Android.Views.View, WebEngine.IClient
    {
        WebViewClient _client = new WebViewClient();

        public WebView(Context context) => Engine = new WebEngine(this);

        /// <summary>The engine with the page shown.</summary>
        public WebEngine Engine { get; }

        public string Url => Engine.Url;

        public void SetWebViewClient(WebViewClient client) => _client = client ?? new WebViewClient();

        public void LoadUrl(string url) => _ = Engine.LoadUrl(url);

        /// <summary>
        /// The mime type, encoding and history url are ignored in this stub; only the markup and
        /// base url reach the engine, whereas Android uses all of them.
        /// </summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) =>
            _ = Engine.LoadHtml(data, baseUrl);

        /// <summary>evaluateJavascript: the result comes back as JSON text.</summary>
        internal string EvaluateJavascript(string script) => Engine.Evaluate(script);

        bool WebEngine.IClient.ShouldOverrideUrlLoading(string url, bool isRedirect) =>
            _client.ShouldOverrideUrlLoading(this, new Request(url, isRedirect));

        void WebEngine.IClient.OnPageFinished(string url) => _client.OnPageFinished(this, url);

        void WebEngine.IClient.OnReceivedError(string url, string description) =>
            _client.OnReceivedError(this, new Request(url, false), new WebResourceError(description));

        bool WebEngine.IClient.OnReceivedSslError(string url)
        {
            var handler = new SslErrorHandler();
            _client.OnReceivedSslError(this, handler, new Android.Net.Http.SslError(url));
            return handler.Proceeded == true;
        }

        sealed class Request : IWebResourceRequest
        {
            public Request(string url, bool redirect) { Url = Android.Net.Uri.Parse(url); IsRedirect = redirect; }
            public Android.Net.Uri Url { get; }
            /// <summary>
            /// Every request claims to be for the main frame in this stub, so subresource failures
            /// also count as page failures; Android reports false for subresources.
            /// </summary>
            public bool IsForMainFrame => true;
            public bool IsRedirect { get; }
        }
    }
}

namespace Xamarin.Android.Net
{
    using System.IO;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>Android's native HTTP handler: the body is written to the connection by WriteRequestContentToOutput, then sent.</summary>
    public class AndroidMessageHandler : HttpMessageHandler
    {
        readonly HttpMessageInvoker _inner = new HttpMessageInvoker(new SocketsHttpHandler());

        /// <summary>
        /// In this stub, a request body is written through WriteRequestContentToOutput into an
        /// in-memory stream, then sent by SocketsHttpHandler; Xamarin.Android's handler sends it
        /// over HttpURLConnection.
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (request.Content != null)
            {
                var connection = new Java.Net.HttpURLConnection();
                await WriteRequestContentToOutput(request, connection, cancellationToken);
                var body = new ByteArrayContent(((MemoryStream)connection.OutputStream).ToArray());
                foreach (var h in request.Content.Headers)
                    body.Headers.TryAddWithoutValidation(h.Key, h.Value);
                request.Content = body;
            }
            return await _inner.SendAsync(request, cancellationToken);
        }

        protected virtual async Task WriteRequestContentToOutput(HttpRequestMessage request, Java.Net.HttpURLConnection httpConnection, CancellationToken cancellationToken) =>
            await request.Content.CopyToAsync(httpConnection.OutputStream, cancellationToken);
    }

    /// <summary>
    /// An empty subclass in this stub, so it behaves as a plain HttpClientHandler, while
    /// Xamarin.Android's version goes through the Java network stack.
    /// </summary>
    public class AndroidClientHandler : HttpClientHandler
    {
    }
}
