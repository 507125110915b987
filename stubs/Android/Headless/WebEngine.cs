// Part of the Android stand-in: the browser engine behind Android.Webkit.WebView and the custom-tab browser.
// It loads real pages over HTTP (cookies from Android.Webkit.CookieManager), follows redirects asking the
// client first (shouldOverrideUrlLoading), parses HTML and runs scripts with AngleSharp and AngleSharp.Js,
// and submits forms like a browser does.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Authentication;
using System.Text.Json;
using System.Threading.Tasks;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Js;

namespace HeadlessAndroid
{
    public sealed class WebEngine
    {
        /// <summary>What the engine tells its client, as Android's WebViewClient hears it.</summary>
        public interface IClient
        {
            /// <summary>True takes the navigation away from the engine (it is not loaded).</summary>
            bool ShouldOverrideUrlLoading(string url, bool isRedirect);
            void OnPageFinished(string url);
            void OnReceivedError(string url, string description);
            /// <summary>True proceeds despite the certificate error.</summary>
            bool OnReceivedSslError(string url);
        }

        static readonly HttpClient Strict = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });
        static readonly HttpClient Lenient = new HttpClient(new HttpClientHandler
        {
            AllowAutoRedirect = false, UseCookies = false, ServerCertificateCustomValidationCallback = (_, _, _, _) => true,
        });

        readonly IClient _client;
        readonly IBrowsingContext _context = BrowsingContext.New(Configuration.Default.WithJs());
        IElement _submitter;
        int _generation;

        public WebEngine(IClient client) => _client = client;

        public string Url { get; private set; }

        /// <summary>The page shown (null before the first page or after an error).</summary>
        public IDocument Document { get; private set; }

        public bool Loading { get; private set; }

        /// <summary>Loads a url as the app asks for it (no shouldOverrideUrlLoading for the first request).</summary>
        public Task LoadUrl(string url) => Navigate(new HttpRequestMessage(HttpMethod.Get, url), askFirst: false);

        public async Task LoadHtml(string html, string baseUrl)
        {
            _generation++;
            await Show(html, baseUrl ?? "about:blank");
        }

        async Task Navigate(HttpRequestMessage request, bool askFirst)
        {
            var generation = ++_generation;
            Loading = true;
            try
            {
                // The url as the server wrote it (System.Uri would rewrite an app's redirect uri).
                var url = request.RequestUri.OriginalString;
                for (var hops = 0; hops < 20; hops++)
                {
                    if (askFirst && _client.ShouldOverrideUrlLoading(url, hops > 0))
                        return;
                    askFirst = true;
                    Url = url;
                    if (request.RequestUri.Scheme != "http" && request.RequestUri.Scheme != "https")
                    {
                        Document = null;
                        _client.OnReceivedError(url, "net::ERR_UNKNOWN_URL_SCHEME");
                        return;
                    }
                    HttpResponseMessage response;
                    try
                    {
                        response = await Send(request, Strict);
                    }
                    catch (HttpRequestException e) when (e.InnerException is AuthenticationException)
                    {
                        if (!_client.OnReceivedSslError(url))
                            return;
                        response = await Send(await Copy(request), Lenient);
                    }
                    if (generation != _generation)
                        return;
                    var location = response.Headers.Location;
                    if ((int)response.StatusCode is >= 300 and < 400 && location != null)
                    {
                        var next = location.IsAbsoluteUri ? location : new Uri(request.RequestUri, location);
                        url = location.IsAbsoluteUri ? location.OriginalString : next.ToString();
                        var keepMethod = response.StatusCode is HttpStatusCode.TemporaryRedirect or HttpStatusCode.PermanentRedirect;
                        request = keepMethod ? await Copy(request, next) : new HttpRequestMessage(HttpMethod.Get, next);
                        continue;
                    }
                    var html = await response.Content.ReadAsStringAsync();
                    if (generation != _generation)
                        return;
                    await Show(html, url);
                    _client.OnPageFinished(url);
                    return;
                }
                _client.OnReceivedError(Url, "net::ERR_TOO_MANY_REDIRECTS");
            }
            catch (Exception e) when (e is HttpRequestException or TaskCanceledException or UriFormatException)
            {
                Document = null;
                _client.OnReceivedError(Url, e.Message);
            }
            finally
            {
                if (generation == _generation)
                    Loading = false;
            }
        }

        static async Task<HttpResponseMessage> Send(HttpRequestMessage request, HttpClient http)
        {
            var cookies = Android.Webkit.CookieManager.Instance.Cookies;
            var header = cookies.GetCookieHeader(request.RequestUri);
            if (header.Length > 0)
                request.Headers.TryAddWithoutValidation("Cookie", header);
            var response = await http.SendAsync(request);
            if (response.Headers.TryGetValues("Set-Cookie", out var set))
                foreach (var c in set)
                    try { cookies.SetCookies(request.RequestUri, c); } catch (CookieException) { }
            return response;
        }

        static async Task<HttpRequestMessage> Copy(HttpRequestMessage request, Uri to = null)
        {
            var copy = new HttpRequestMessage(request.Method, to ?? request.RequestUri);
            if (request.Content != null)
            {
                var body = new ByteArrayContent(await request.Content.ReadAsByteArrayAsync());
                foreach (var h in request.Content.Headers)
                    body.Headers.TryAddWithoutValidation(h.Key, h.Value);
                copy.Content = body;
            }
            return copy;
        }

        async Task Show(string html, string url)
        {
            Url = url;
            var document = await _context.OpenAsync(r => r.Content(html).Address(url));
            _submitter = null;
            document.AddEventListener("click", (_, e) =>
            {
                if (e.OriginalTarget is IHtmlButtonElement b && b.Type != "button" || e.OriginalTarget is IHtmlInputElement { Type: "submit" })
                    _submitter = (IElement)e.OriginalTarget;
            }, true);
            foreach (var form in document.Forms)
                form.AddEventListener("submit", (sender, e) =>
                {
                    e.Cancel();
                    e.Stop();
                    var submission = ((IHtmlFormElement)sender).GetSubmission(_submitter as IHtmlElement);
                    if (submission != null)
                        UiLoop.Main.Post(() => _ = Submit(submission));
                });
            Document = document;
        }

        async Task Submit(AngleSharp.Io.DocumentRequest submission)
        {
            var request = new HttpRequestMessage(new HttpMethod(submission.Method.ToString().ToUpperInvariant()), submission.Target.Href);
            if (submission.Body != null && submission.Body.Length > 0)
            {
                var body = new MemoryStream();
                await submission.Body.CopyToAsync(body);
                request.Content = new ByteArrayContent(body.ToArray());
                request.Content.Headers.TryAddWithoutValidation("Content-Type", submission.MimeType ?? "application/x-www-form-urlencoded");
            }
            // As in Android's WebView, a form POST does not go through shouldOverrideUrlLoading; its redirects do.
            await Navigate(request, askFirst: request.Method == HttpMethod.Get);
        }

        /// <summary>Runs a script in the page; the result as JSON text, as Android's evaluateJavascript gives it.</summary>
        public string Evaluate(string script)
        {
            if (Document == null)
                return "null";
            try
            {
                return ToJson(Document.ExecuteScript(script));
            }
            catch (Exception)
            {
                return "null";
            }
        }

        static string ToJson(object value) => value switch
        {
            null => "null",
            string s => JsonSerializer.Serialize(s),
            bool b => b ? "true" : "false",
            double d => double.IsFinite(d) ? d.ToString(CultureInfo.InvariantCulture) : "null",
            int or long or float or decimal => Convert.ToString(value, CultureInfo.InvariantCulture),
            Jint.Native.JsValue js when js == Jint.Native.JsValue.Null || js == Jint.Native.JsValue.Undefined => "null",
            _ => "{}",
        };

        /// <summary>Sets a form field as a person types into it.</summary>
        public void Type(IElement field, string text)
        {
            switch (field)
            {
                case IHtmlInputElement input: input.Value = text; break;
                case IHtmlTextAreaElement area: area.Value = text; break;
            }
        }

        /// <summary>A click as a person makes it (links navigate, submit buttons submit their form).</summary>
        public void Click(IElement element)
        {
            if (element is IHtmlAnchorElement a && !string.IsNullOrEmpty(a.Href))
            {
                var href = a.Href;
                UiLoop.Main.Post(() => _ = Navigate(new HttpRequestMessage(HttpMethod.Get, href), askFirst: true));
                return;
            }
            (element as IHtmlElement)?.DoClick();
        }
    }
}

namespace HeadlessAndroid
{
    /// <summary>
    /// The phone's browser showing a custom tab. It loads the page, follows redirects and links, and a url with
    /// another scheme (an app's redirect uri) leaves the browser as a VIEW intent to the app that filters for it.
    /// The host shows its page and lets the person type and tap in it.
    /// </summary>
    public sealed class CustomTab : WebEngine.IClient
    {
        readonly string _startUrl;

        internal CustomTab(string url)
        {
            _startUrl = url;
            Engine = new WebEngine(this);
        }

        public WebEngine Engine { get; }

        /// <summary>The last load error (null after a page loaded).</summary>
        public string Error { get; private set; }

        bool _closed;

        internal void Start() => UiLoop.Main.Post(() => _ = Engine.LoadUrl(_startUrl));

        internal void Close() => _closed = true;

        bool WebEngine.IClient.ShouldOverrideUrlLoading(string url, bool isRedirect)
        {
            if (_closed)
                return true;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return false;
            AndroidSystem.OpenLink(this, url);
            return true;
        }

        void WebEngine.IClient.OnPageFinished(string url) => Error = null;

        void WebEngine.IClient.OnReceivedError(string url, string description) => Error = $"{description} ({url})";

        bool WebEngine.IClient.OnReceivedSslError(string url) => false;
    }
}
