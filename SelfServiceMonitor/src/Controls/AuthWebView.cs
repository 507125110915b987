/*
 * Runs an interactive browser sign-in inside a WebView and signs in a cashier by filling the login
 * form by script. LogIn stores the options, attaches a Navigating and a Navigated handler, points
 * Source at the start URL and awaits _tcs. The first call among OnError, OnCancel and
 * HandleRedirectUri completes _tcs, and LogIn then returns whatever is in _browserResult.
 * _options, _tcs, _browserResult and _started are replaced on each call and shared by the
 * handlers, the helpers and a five-second timer.
 */
using System;
using System.Net;
using Xamarin.Forms;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient.Browser;
using AsyncAwaitBestPractices;
using SelfServiceMonitor.Infrastructure;

namespace SelfServiceMonitor.Controls
{
    public class AuthWebView : WebView
    {
        private BrowserOptions _options;
        private TaskCompletionSource<bool> _tcs;
        private BrowserResult _browserResult;
        private bool _started = false;

        public AuthWebView()
        {
            Cookies = new CookieContainer();
        }

        public async Task<BrowserResult> LogIn(BrowserOptions options, string cashierNo, string pin, CancellationToken cancellationToken = default)
        {
            _options = options;

            var cookiesCleared = false;

            _tcs = new TaskCompletionSource<bool>();
            _browserResult = new BrowserResult { ResultType = BrowserResultType.UserCancel };

            // Both handlers are attached before Source is set at the end of this setup, so the
            // first navigation is already observed.
            Navigating += NavigatingHandler;

            void NavigatingHandler(object s, WebNavigatingEventArgs e)
            {
                try
                {
                    // Shares _lock with the five-second timer, so _started cannot change while the
                    // timer is checking it.
                    lock (_lock)
                    {
                        if (e.Url == null || e.Cancel) return;

                        _started = true;
                    }

                    var uri = new Uri(e.Url);

                    // Clears cookies at most once per LogIn call, on the first navigation to the
                    // authorize endpoint.
                    if (uri.AbsolutePath == "/connect/authorize" && !cookiesCleared)
                    {
                        DependencyService.Get<ICookieManager>().ClearCookies();
                        cookiesCleared = true;
                    }

                    // Navigations to the end URL or a logout path are stopped and completed as a
                    // result. HandleRedirectUri treats both the same way.
                    if (IsBrowserNavigatingToRedirectUri(uri) || uri.AbsolutePath.Contains("/Account/Logout"))
                    {
                        e.Cancel = true;

                        HandleRedirectUri(uri);
                    }
                }
                catch
                {
                    OnError();
                }
            }

            Navigated += NavigatedHandler;

            Source = new UrlWebViewSource { Url = _options.StartUrl };

            // This is an async void event handler, so the try/catch is the only thing that keeps
            // its exceptions inside this method. If a navigation already stopped at 57 arrives
            // here as Cancel, OnCancel does nothing because _tcs is already complete.
            async void NavigatedHandler(object sender, WebNavigatedEventArgs e)
            {
                try
                {
                    if (e.Result == WebNavigationResult.Timeout || e.Result == WebNavigationResult.Failure)
                    {
                        OnError();
                        return;
                    }
                    else if (e.Result == WebNavigationResult.Cancel)
                    {
                        OnCancel();
                        return;
                    }
                    else if (e.Url == null)
                    {
                        return;
                    }
                    else if (new Uri(e.Url).AbsolutePath.Contains("ChainWeb.OnPremIdProvider/Account/Login"))
                    {
                        // If the count is "0", the form is filled in and submitted. After a
                        // rejected PIN the page shows an alert, the count becomes "1", and the
                        // code reports that error instead of submitting again.
                        var badPinCount = await EvaluateJavaScriptAsync("document.getElementById('Pin').form.getElementsByClassName('alert error-message').length");

                        if (badPinCount == "0")
                        {
                            // The values are quoted as JavaScript string literals, so quotes in
                            // the input cannot break the script.
                            _ = await EvaluateJavaScriptAsync("document.getElementById('CashierNumber').value = " + ToJsStringLiteral(cashierNo) + ";");
                            _ = await EvaluateJavaScriptAsync("document.getElementById('Pin').value = " + ToJsStringLiteral(pin) + ";");
                            _ = await EvaluateJavaScriptAsync("document.getElementById('Pin').form.children.button.click();");

                            return;
                        }

                        var errorCount = await EvaluateJavaScriptAsync("document.getElementById('Pin').form.getElementsByClassName('alert error-message')[0].getElementsByTagName('li').length");

                        string error = null;

                        // A count of "2" causes the messages to be read. A count of "0" or a
                        // result that is not a number leaves error null.
                        if (int.TryParse(errorCount, out int count) && count > 0)
                        {
                            error = await EvaluateJavaScriptAsync(_getErrorsJs);
                        }

                        OnError(error);
                    }
                }
                catch
                {
                    OnError();
                }
            }

            // If no navigation has been recorded five seconds from now, the start URL is passed to
            // OnUrlSet. This check is not awaited and still runs after LogIn returns.
            Task.Delay(TimeSpan.FromSeconds(5)).ContinueWith(t =>
            {
                lock (_lock)
                {
                    if (!_started)
                    {
                        OnUrlSet?.Invoke(_options.StartUrl);
                    }
                }
            }).SafeFireAndForget();

            // A token that has already been cancelled runs OnCancel at once. The registration is
            // disposed once the task completes.
            using (cancellationToken.Register(OnCancel))
            {
                await _tcs.Task;
            }

            // The handlers are detached only after _tcs completes. If nothing completes it, LogIn
            // does not return.
            Navigating -= NavigatingHandler;
            Navigated -= NavigatedHandler;

            return _browserResult;
        }

        public Action<string> OnUrlSet { get; set; }

        private object _lock = new object();

        /// <summary>
        /// Appends each list item's HTML from the first alert in the first form, followed by '$$$',
        /// and yields the final expression as the result. Two messages A and B give "A$$$B$$$".
        /// </summary>
        private readonly string _getErrorsJs =
@"var errors = '';
for (let error of document.forms[0].getElementsByClassName('alert error-message')[0].getElementsByTagName('li')) {
    errors += error.innerHTML;
    errors += '$$$';
}
errors
";

        private static string ToJsStringLiteral(string value)
        {
            // A null value becomes an empty quoted string. The cashier number 42 becomes "42",
            // including the quotes.
            return System.Text.Json.JsonSerializer.Serialize(value ?? string.Empty);
        }

        private void OnError(string error = null)
        {
            // Only the first result is kept. Later errors cannot overwrite a result that has
            // already been set.
            if (_tcs.Task.IsCompleted) return;

            _browserResult = new BrowserResult
            {
                ResultType = BrowserResultType.UnknownError,
                Error = error
            };

            _tcs.TrySetResult(false);
        }

        private void OnCancel()
        {
            if (_tcs.Task.IsCompleted) return;

            _browserResult = new BrowserResult { ResultType = BrowserResultType.UserCancel };
            _tcs.TrySetResult(true);
        }

        private bool IsBrowserNavigatingToRedirectUri(Uri uri)
        {
            // With no end URL, no navigation counts as the redirect.
            if (string.IsNullOrEmpty(_options.EndUrl))
            {
                return false;
            }

            return uri.AbsoluteUri.StartsWith(_options.EndUrl);
        }

        public void HandleRedirectUri(Uri uri)
        {
            // Any query containing "error" fails the login. "?code=abc" gives Success with the
            // full URI, while "?error=access_denied" gives UnknownError with no message.
            if (uri.Query.Contains("error"))
            {
                OnError();
                return;
            }

            _browserResult = new BrowserResult
            {
                ResultType = BrowserResultType.Success,
                Response = uri.AbsoluteUri
            };

            _tcs.TrySetResult(true);
        }
    }
}
