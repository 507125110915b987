using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using Microsoft.AspNetCore.Builder;
using SelfServiceMonitorBackend.Client.AuthorizationApi;
using SelfServiceMonitorBackend.Client.CachedControlsApi;
using SelfServiceMonitorBackend.Client.ConfigurationApi;
using SelfServiceMonitorBackend.Client.LoginApi;
using SelfServiceMonitorBackend.Client.SalesHistoryApi;
using SurveillanceService.Client;
using SurveillanceService.Contract.Surveillance;
using TALMEVIO.Http.Client.Rest;
using Xunit;

namespace SelfServiceMonitor.Tests.Backend
{
    public sealed class BackendFixture : IAsyncLifetime
    {
        public WebApplication App { get; private set; }
        public string Url { get; private set; }

        public async Task InitializeAsync()
        {
            App = global::Backend.Program.BuildApp(new[] { "--urls", "http://127.0.0.1:0", "--Backend:DataFile", "backend-data.json" });
            await App.StartAsync();
            Url = App.Urls.First();
        }

        public async Task DisposeAsync() => await App.DisposeAsync();
    }

    public class BackendStandInTests : IClassFixture<BackendFixture>
    {
        private const string RedirectUri = "selfservicemonitor://logincallback";
        private readonly BackendFixture _backend;

        public BackendStandInTests(BackendFixture backend) => _backend = backend;

        private HttpClient Backend(string accessToken = null)
        {
            var client = new HttpClient { BaseAddress = new Uri(_backend.Url + "/") };
            if (accessToken != null)
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            return client;
        }

        private static OidcClient Oidc(string authority, IBrowser browser) => new(new OidcClientOptions
        {
            Authority = authority, ClientId = "selfservicemonitor", Scope = "openid profile email offline_access", RedirectUri = RedirectUri, Browser = browser
        });

        [Fact]
        public async Task EmailSignIn_CodeFlowGivesTokensForTheBackend()
        {
            var authority = await new LoginApiClient(Backend()).GetLoginUrl();
            var oidc = Oidc(authority, new Browser(null, null));
            var login = await oidc.LoginAsync(new LoginRequest());

            Assert.False(login.IsError, login.Error);
            Assert.Equal("mia.berg@example.com", login.User.FindFirst("email")?.Value);
            var access = await new AuthorizationApiClient(Backend(login.AccessToken)).GetUserAccess();
            Assert.Equal(new[] { 42, 43 }, access.AccessibleStores.Select(s => s.StoreNo));
            Assert.Contains(access.UserPermissions, p => p.CashierOperation.ToString() == "SelfServiceMonitor_SwitchEnvironment");
            var layout = (await new ConfigurationApiClient(Backend(login.AccessToken)).GetConfiguration(42)).PosUnitsLayout;
            Assert.Equal("Exit", layout[3].Group);

            var refreshed = await oidc.RefreshTokenAsync(login.RefreshToken);
            Assert.False(refreshed.IsError, refreshed.Error);
            Assert.True((await oidc.RefreshTokenAsync(login.RefreshToken)).IsError); // refresh tokens are used once
            var noToken = await Assert.ThrowsAsync<HttpOperationException>(() => new AuthorizationApiClient(Backend()).GetUserAccess());
            Assert.Equal(HttpStatusCode.Unauthorized, noToken.StatusCode);
        }

        [Fact]
        public async Task CashierSignIn_WrongPinShowsTheFormErrors_RightPinSignsIn()
        {
            var loginApi = new LoginApiClient(Backend());
            await Assert.ThrowsAsync<HttpOperationException>(() => loginApi.GetTenantLoginUrl("nowhere"));
            var authority = await loginApi.GetTenantLoginUrl("north");

            var wrong = await Oidc(authority, new Browser("1001", "9999")).LoginAsync(new LoginRequest());
            Assert.True(wrong.IsError);
            Assert.Contains("Wrong cashier number or PIN.$$$", wrong.Error);

            var right = await Oidc(authority, new Browser("1001", "1234")).LoginAsync(new LoginRequest());
            Assert.False(right.IsError, right.Error);
            var access = await new AuthorizationApiClient(Backend(right.AccessToken)).GetUserAccess();
            Assert.Equal(new[] { 42 }, access.AccessibleStores.Select(s => s.StoreNo));
        }

        [Fact]
        public async Task LaneRequest_ReachesTheHubClient_AndLeavesCachedControlsOnceAnswered()
        {
            var login = await Oidc(await new LoginApiClient(Backend()).GetLoginUrl(), new Browser(null, null)).LoginAsync(new LoginRequest());
            var api = Backend(login.AccessToken);
            var group = SurveillanceSignalRHub.GetStoreSubscriptionGroupName(42);
            await using var hub = await new SignalRServerlessHubClientFactory().CreateAsync(api, SurveillanceSignalRHub.Name, new HttpClient());
            var request = new TaskCompletionSource<SurveillanceRequest>();
            var response = new TaskCompletionSource<SurveillanceResponse>();
            hub.AddEventHandler<SurveillanceRequest>(SurveillanceRequest.SignalRTarget, r => Task.FromResult(request.TrySetResult(r)));
            hub.AddEventHandler<SurveillanceResponse>(SurveillanceResponse.SignalRTarget, r => Task.FromResult(response.TrySetResult(r)));
            await hub.JoinGroupAsync(group);
            await hub.StartAsync();

            var sent = await Backend().PostAsync("lanes/command", new StringContent("request 42 2 AlarmItem"));
            Assert.True(sent.IsSuccessStatusCode, await sent.Content.ReadAsStringAsync());
            var received = await request.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal(SurveillanceType.AlarmItem, received.SurveillanceType);
            Assert.Equal("Rain jacket", received.DetailsAs<AlarmItemRequest>().AlarmItem.Article.ItemText);
            var controls = new CachedControlsApiClient(api);
            Assert.Contains((await controls.GetControls(42)).Single(c => c.PosUnitNumber == 2).Requests, r => r.Header.CorrelationId == received.Header.CorrelationId);

            var answer = SurveillanceResponse.CreateAlarmItemResponse(new SignalRMessageHeader(hub.ConnectionId, received.Header.CorrelationId, "app"), received.PosUnit, new AlarmItemResponse { AlarmRemoved = true });
            await hub.GroupMessageAsync(group, SurveillanceResponse.SignalRTarget, answer);
            await response.Task.WaitAsync(TimeSpan.FromSeconds(10));
            var lane = (await controls.GetControls(42)).Single(c => c.PosUnitNumber == 2);
            Assert.Empty(lane.Requests);
            Assert.Contains(lane.RequestsInactive, r => r.Header.CorrelationId == received.Header.CorrelationId);

            Assert.True((await Backend().PostAsync("lanes/command", new StringContent("finish 42 2"))).IsSuccessStatusCode);
            var history = await new SalesHistoryApiClient(api).GetSalesHistoryForCacheRegister(42, 2);
            Assert.Equal(588m, history.PreviousReceipt.TotalAmount);
            Assert.Equal(57, history.OneBeforePreviousReceipt.SequenceNumber);
        }

        /// <summary>
        /// Follows redirects like the app's browser until the redirect URI; on the cashier login page it fills in
        /// number and PIN and submits, and reports the page's error list joined by "$$$" as the app's web view does.
        /// </summary>
        private sealed class Browser : IBrowser
        {
            private readonly string _cashierNo, _pin;

            public Browser(string cashierNo, string pin) => (_cashierNo, _pin) = (cashierNo, pin);

            public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
            {
                using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
                var response = await http.GetAsync(options.StartUrl, cancellationToken);
                for (var hops = 0; hops < 10; hops++)
                {
                    var location = response.Headers.Location?.ToString();
                    if (location?.StartsWith(options.EndUrl) == true)
                        return new BrowserResult { ResultType = BrowserResultType.Success, Response = location };
                    if (location != null)
                    {
                        response = await http.GetAsync(new Uri(response.RequestMessage.RequestUri, location), cancellationToken);
                        continue;
                    }
                    var html = await response.Content.ReadAsStringAsync(cancellationToken);
                    var errors = Regex.Matches(html, "<li>(.*?)</li>").Select(m => m.Groups[1].Value + "$$$").ToList();
                    if (errors.Count > 0 || !html.Contains("id=\"Pin\""))
                        return new BrowserResult { ResultType = BrowserResultType.UnknownError, Error = string.Concat(errors) };
                    var action = WebUtility.HtmlDecode(Regex.Match(html, "<form method=\"post\" action=\"([^\"]+)\"").Groups[1].Value);
                    response = await http.PostAsync(new Uri(response.RequestMessage.RequestUri, action),
                        new FormUrlEncodedContent(new Dictionary<string, string> { ["CashierNumber"] = _cashierNo, ["Pin"] = _pin }), cancellationToken);
                }
                return new BrowserResult { ResultType = BrowserResultType.UnknownError, Error = "too many redirects" };
            }
        }
    }
}
