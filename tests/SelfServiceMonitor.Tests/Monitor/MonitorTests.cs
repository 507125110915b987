// The monitor (lanes grid, answers, force control, alarm log) driven on the phone host against the
// servers' stand-in, as a person does after signing in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using AndroidHost;
using FreshMvvm;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using Microsoft.AspNetCore.Builder;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.ConfigurationService;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Infrastructure.SecureStorageService;
using SelfServiceMonitor.Models.Authentication;
using SelfServiceMonitor.PageModels;
using SelfServiceMonitor.Services.SurvellianceService;
using SelfServiceMonitorBackend.Contracts.ConfigurationApi;
using SurveillanceService.Client;
using SurveillanceService.Contract.Surveillance;
using SelfServiceMonitorBackend.Contracts.StoreApi;
using Xamarin.Forms;
using Xunit;

namespace SelfServiceMonitor.Tests.Monitor
{
    /// <summary>
    /// xUnit does not run tests of one collection in parallel. These tests share static state:
    /// Application.Current, FreshIOC.Container, SignedInPhone's hub and Vibration.VibrateCount.
    /// Running them side by side would mix screens and counts.
    /// </summary>
    [Collection("Phone")]
    public sealed class MonitorTests : IAsyncLifetime
    {
        private WebApplication _backend;
        private string _url;
        private Phone _phone;
        /// <summary>
        /// The token that SignIn hands back. OtherMonitor reuses it so that its second hub client
        /// is let into the same store's group.
        /// </summary>
        private string _accessToken;
        /// <summary>
        /// Hub clients opened by OtherMonitor, kept here so DisposeAsync can close them.
        /// </summary>
        private readonly List<SignalRServerlessHubClient> _others = new();

        public async Task InitializeAsync()
        {
            // Port 0 leaves the choice of a free port to the system, so tests never clash on an
            // address. Lane requests are checked against the data file, as the answer "no lane 42
            // 9 in the data file" shows.
            _backend = global::Backend.Program.BuildApp(new[] { "--urls", "http://127.0.0.1:0", "--Backend:DataFile", "backend-data.json" });
            await _backend.StartAsync();
            // Read after StartAsync, because only then does Urls hold the address with the bound
            // port.
            _url = _backend.Urls.First();
        }

        public async Task DisposeAsync()
        {
            // The phone's hub is stopped before the phone, the other clients and the backend are
            // disposed. _phone is null when a test fails before SignedIn runs, for example when
            // the first Lane call throws.
            SignedInPhone.StopHub();
            _phone?.Dispose();
            foreach (var other in _others)
                await other.DisposeAsync();
            await _backend.DisposeAsync();
        }

        /// <summary>
        /// Starts the phone and signs in to store 42 as mia.berg with tokens from the stand-in, as
        /// the sign-in pages leave it, then shows the main app stack.
        /// </summary>
        private string SignedIn(bool tablet = false)
        {
            // Each test gets its own new data folder, so nothing a previous phone wrote there is
            // read back.
            _phone = new Phone(dataDirectory: Path.Combine(Path.GetTempPath(), "monitor-tests-" + Guid.NewGuid()), tablet: tablet);
            var start = _phone.Start();
            // The headless system records a crash instead of throwing it. The assertion fails with
            // the crash's text as its message.
            Assert.True(HeadlessAndroid.AndroidSystem.CrashException == null, HeadlessAndroid.AndroidSystem.CrashException?.ToString());
            Assert.Contains("== LoginPage", start);
            // After this call the phone holds tokens for store 42. The returned access token is
            // kept for OtherMonitor.
            _accessToken = SignedInPhone.SignIn(_url);
            return _phone.Execute("screen");
        }

        private string Lane(string command)
        {
            // Commands read "request <store> <lane> <surveillance type>". The reply text is
            // returned, so tests can assert on rejections. The call runs on the thread pool, so
            // blocking on Result does not wait on a continuation queued to the calling thread.
            var sent = Task.Run(() => new HttpClient().PostAsync(_url + "/lanes/command", new StringContent(command))).Result;
            return sent.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Runs a host command, then waits (at most 10 s) until the screen shows the text.</summary>
        private string Until(string text, string command = "screen")
        {
            var screen = _phone.Execute(command);
            // At most 40 waits of 0.25 s, which gives the 10 s limit. The loop stops as soon as
            // the text appears, and the assertion after it reports the last screen on failure.
            for (var i = 0; i < 40 && !screen.Contains(text); i++)
                screen = _phone.Execute("wait 0.25");
            Assert.True(screen.Contains(text), screen);
            return screen;
        }

        /// <summary>
        /// The trailing " |" keeps "SCO 1" from matching a "SCO 12 |" line. Single throws when no
        /// line or more than one line matches.
        /// </summary>
        private static string Tile(string screen, string lane) => screen.Split('\n').Single(l => l.Contains(lane + " |"));

        /// <summary>Another monitor of the store, on the same hub group.</summary>
        private SignalRServerlessHubClient OtherMonitor(Action<SurveillanceRequest> onRequest)
        {
            // A separate HttpClient with the same bearer token, aimed at the backend, stands for a
            // second monitor of the store.
            var api = new HttpClient { BaseAddress = new Uri(_url + "/") };
            api.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
            return Task.Run(async () =>
            {
                var hub = await new SignalRServerlessHubClientFactory().CreateAsync(api, SurveillanceSignalRHub.Name, new HttpClient());
                // Every request the hub delivers is handed to onRequest. The callers keep the
                // first one of the type they wait for, using ??= so later messages cannot
                // overwrite it.
                hub.AddEventHandler<SurveillanceRequest>(SurveillanceRequest.SignalRTarget, r => { onRequest(r); return Task.CompletedTask; });
                // Joining store 42's group before StartAsync means this client gets the same
                // broadcasts as the phone.
                await hub.JoinGroupAsync(SurveillanceSignalRHub.GetStoreSubscriptionGroupName(42));
                await hub.StartAsync();
                _others.Add(hub);
                return hub;
            }).Result;
        }

        [Fact]
        public void Grid_shows_the_lanes_and_an_age_check_is_answered_with_a_valid_date_of_birth()
        {
            var screen = SignedIn();
            Assert.Contains("# Entrance (2)", screen);
            Assert.Contains("#4 SCO 4 | 0 pcs | Active", screen);

            // VibrateCount is static and grows across tests, so only an increase over this
            // snapshot proves a new buzz.
            var buzzes = Xamarin.Essentials.Vibration.VibrateCount;
            Lane("request 42 2 AgeVerification");
            Assert.Contains("Age control", Tile(Until("Age control"), "SCO 2"));
            Assert.True(Xamarin.Essentials.Vibration.VibrateCount > buzzes); // with the new-control sound
            Assert.Contains("[ Age control ]", _phone.Execute("tap SCO 2"));
            Assert.Contains("[ Age control not approved ]", _phone.Execute("tap Age control"));
            Assert.Contains("Please enter date", _phone.Execute("tap Date of birth..."));

            Assert.Contains("This field cannot be empty.", _phone.Execute("tap Approve"));
            // 31/02 is not a real date, so the input is well formed but invalid.
            _phone.Execute("type DD/MM/YYYY 31/02/1990");
            Assert.Contains("Invalid date...", _phone.Execute("tap Approve"));
            // A birthday exactly 17 years back is refused.
            _phone.Execute($"type DD/MM/YYYY {DateTime.Today.AddYears(-17):dd/MM/yyyy}");
            Assert.Contains("Age control not approved: Customer must be 18 or older", _phone.Execute("tap Approve"));
            // A birthday exactly 18 years back is accepted, so turning 18 today is enough.
            _phone.Execute($"type DD/MM/YYYY {DateTime.Today.AddYears(-18):dd/MM/yyyy}");
            _phone.Execute("tap Approve");
            // The answer went out through the hub and came back: the lane is clear.
            Assert.Contains("Active", Tile(Until("#2 SCO 2 | 2 pcs | Active"), "SCO 2"));
        }

        [Fact]
        public void Answers_clear_the_lane_also_from_another_monitor_and_wrong_requests_change_nothing()
        {
            SignedIn();
            SurveillanceRequest alarm = null;
            var other = OtherMonitor(r => alarm ??= r.SurveillanceType == SurveillanceType.AlarmItem ? r : null);
            // Lane 1 gets two requests, so its tile shows "2 controls". Lane 3 gets only an
            // information message.
            Lane("request 42 1 AssistanceRequired");
            Lane("request 42 1 AlarmItem");
            Lane("request 42 3 NotificationType");
            Assert.Contains("2 controls", Tile(Until("2 controls"), "SCO 1"));

            _phone.Execute("tap SCO 1");
            _phone.Execute("tap Assistance required");
            // Until runs the tap and then waits. Answering the assistance request leaves the alarm
            // as lane 1's remaining control.
            Assert.Contains("Alarm item", Tile(Until("Alarm item", "tap Customer assisted"), "SCO 1"));

            // Another monitor answers the alarm: the lane clears here too.
            Task.Run(() => other.GroupMessageAsync(SurveillanceSignalRHub.GetStoreSubscriptionGroupName(42), SurveillanceResponse.SignalRTarget,
                SurveillanceResponse.CreateAlarmItemResponse(new SignalRMessageHeader(other.ConnectionId, alarm.Header.CorrelationId, "other"), alarm.PosUnit, new AlarmItemResponse { AlarmRemoved = true })))
                .Wait();
            // The answer reuses the alarm's correlation id and lane. Lane 1 turning Active shows
            // that the phone matched it to the pending alarm, although it came from another
            // connection.
            Until("#1 SCO 1 | 9 pcs | Active");

            // Information is read and dismissed; nothing goes back to the lane.
            _phone.Execute("tap SCO 3");
            Assert.Contains("[ Mark as read ]", _phone.Execute("tap SCO 3: notification type"));
            Assert.Contains("Active", Tile(_phone.Execute("tap Mark as read"), "SCO 3"));

            // A lane missing from the data file and an unknown type are rejected by the backend
            // with a text answer, and nothing is sent.
            Assert.Equal("no lane 42 9 in the data file", Lane("request 42 9 AlarmItem"));
            Assert.Equal("unknown surveillance type Bogus", Lane("request 42 2 Bogus"));
            // A store 43 request goes to another group. After a 1 s wait the phone, which watches
            // store 42, still shows no alarm.
            Lane("request 43 1 AlarmItem");
            Assert.DoesNotContain("Alarm item", _phone.Execute("wait 1"));
        }

        [Fact]
        public void Cached_requests_show_after_sign_in_and_on_refresh_and_the_alarm_log_lists_answered_ones()
        {
            // Sent before the phone exists. The tile still shows it right after sign-in, so
            // pending requests are fetched at start and not only pushed over the hub.
            Lane("request 42 4 ItemsControl");
            var screen = SignedIn();
            Assert.Contains("More items", Tile(screen, "SCO 4"));

            _phone.Execute("tap SCO 4");
            _phone.Execute("tap More items");
            // Approving the items control clears the tile, and the pieces count drops to 1.
            Until("#4 SCO 4 | 1 pcs | Active", "tap Approve");
            Lane("request 42 4 EmptyPaper");
            Until("Out of paper");

            // The monitor's page model is the binding context of the current page in the flyout's
            // detail navigation stack.
            var page = (SelfServiceMonitorPageModel)((NavigationPage)((FlyoutPage)Application.Current.MainPage).Detail).CurrentPage.BindingContext;
            page.RefreshList.Execute(null);
            screen = Until("Out of paper");
            var lane = page.PosUnitsGrid.GetPosUnitRow(4);
            // After the refresh, the answered items control is kept as the lane's only inactive
            // request, while the new empty-paper request is its first active one.
            Assert.Equal(new[] { SurveillanceType.ItemsControl }, lane.SurveillanceRequestsInactive.Select(r => r.SurveillanceType));
            Assert.Equal(SurveillanceType.EmptyPaper, lane.GetFirstRequest().SurveillanceType);
        }

        [Fact]
        public void Arranging_and_collapsing_groups()
        {
            SignedIn();
            Assert.Contains("[ Area ]", _phone.Execute("tap Arrange"));
            var screen = _phone.Execute("tap Area");
            // Grouping by area lists the Exit group too, with its lane count in brackets.
            Assert.Contains("# Exit (2)", screen);
            Assert.Contains("#1 SCO 1", _phone.Execute("screen"));

            // Tapping a group header hides its lanes, and a second tap shows them again.
            Assert.DoesNotContain("SCO 1", _phone.Execute("tap Entrance (2)"));
            Assert.Contains("SCO 1", _phone.Execute("tap Entrance (2)"));
        }

        [Fact]
        public void Grid_follows_a_changed_layout_and_shows_an_expired_lane_once()
        {
            SignedIn();
            var page = (SelfServiceMonitorPageModel)((NavigationPage)((FlyoutPage)Application.Current.MainPage).Detail).CurrentPage.BindingContext;
            // The configuration held by the app state; setting it and then refreshing makes the
            // grid use the new layout.
            var configuration = FreshIOC.Container.Resolve<IAppState>().Configuration;

            // The same number of lanes, placed in the other group: a refresh shows the new places.
            configuration.Set(new Configuration { PosUnitsLayout = configuration.Get().PosUnitsLayout.ToDictionary(p => p.Key,
                p => new PosUnitPlacement { Group = p.Key < 3 ? "Exit" : "Entrance", Row = p.Value.Row, Column = p.Value.Column }) });
            // Lanes 1 and 2 move to Exit, the others to Entrance, each keeping its row and column.
            // Entrance then holds 2 lanes, listed from lane 3.
            page.RefreshList.Execute(null);
            Until("# Entrance (2)\n- #3 SCO 3");

            // Without a layout, a lane idle for over five minutes is taken out; when it reports
            // again it shows once.
            configuration.Set(new Configuration { PosUnitsLayout = new Dictionary<int, PosUnitPlacement>() });
            // The layout is now empty, so lanes are placed only from the messages they send.
            page.RefreshList.Execute(null);
            Lane("request 42 1 AssistanceRequired");
            Lane("request 42 2 AssistanceRequired");
            Until("SCO 2");
            // Reflection sets the time of lane 1's last message six minutes back, past the
            // five-minute idle limit.
            typeof(Models.PosUnitRow).GetProperty(nameof(Models.PosUnitRow.DateReceivedLastMessage))
                .SetValue(page.PosUnitsGrid.GetPosUnitRow(1), DateTimeOffset.UtcNow.AddMinutes(-6));
            Lane("request 42 2 AlarmItem");
            // A new message on lane 2 updates the grid, and idle lane 1 is taken out.
            Until("2 controls");
            Lane("request 42 1 AlarmItem");
            var screen = Until("Alarm item");
            // Lane 1 reports again. Exactly one "SCO 1 |" line proves it came back once and not as
            // a second tile.
            Assert.Single(screen.Split('\n'), l => l.Contains("SCO 1 |"));
        }

        [Fact]
        public void Force_control_is_sent_to_the_lane()
        {
            SignedIn();
            SurveillanceRequest forced = null;
            var other = OtherMonitor(r => forced ??= r.SurveillanceType == SurveillanceType.ForceControl ? r : null);
            _phone.Execute("tap SCO 2");
            _phone.Execute("tap Required employee control");
            // Polls up to 10 s for the other monitor to see the force control.
            for (var i = 0; i < 40 && forced == null; i++)
                _phone.Execute("wait 0.25");
            // forced?. yields null when nothing arrived, so the assertion fails with a message
            // instead of throwing a NullReferenceException.
            Assert.Equal(2, forced?.PosUnit.PosNumber);
        }

        [Fact]
        public void Tablet_side_tab_answers_forces_a_control_and_shows_the_alarm_log()
        {
            SignedIn(tablet: true);
            // The host command turns the tablet, and the tests after it work through the side tab.
            _phone.Execute("rotate");
            SurveillanceRequest forced = null;
            OtherMonitor(r => forced ??= r.SurveillanceType == SurveillanceType.ForceControl ? r : null);
            Lane("request 42 2 AlarmItem");
            Until("Alarm item");

            Assert.Contains("[ Alarm item ]", _phone.Execute("tap SCO 2"));
            // The alarm's details list the item, its quantity and its price.
            Assert.Contains("- Rain jacket | 1 item | 499.00", _phone.Execute("tap Alarm item"));
            Until("#2 SCO 2 | 2 pcs | Active", "tap Alarm removed");
            _phone.Execute("tap ForceControl");
            for (var i = 0; i < 40 && forced == null; i++)
                _phone.Execute("wait 0.25");
            Assert.Equal(2, forced?.PosUnit.PosNumber);

            // The log lists the answered alarm and the force control sent (a kind the app has no name for).
            var log = Until("Alarm item SCO 2: alarm item", "tap AlarmLog").Split("Controls")[1];
            // Two "- " lines: the answered alarm and the force control sent.
            Assert.Equal(2, log.Split('\n').Count(l => l.StartsWith("- ")));
            Assert.DoesNotContain("SCO 2\n", _phone.Execute("tap CloseSideTab"));
        }

        [Fact]
        public void Test_request_sheet_sends_a_visual_control_and_without_the_hub_only_alerts()
        {
            SignedIn();
            SurveillanceRequest visual = null;
            OtherMonitor(r => visual ??= r.SurveillanceType == SurveillanceType.VisualControl ? r : null);
            var page = (SelfServiceMonitorPageModel)((NavigationPage)((FlyoutPage)Application.Current.MainPage).Detail).CurrentPage.BindingContext;
            var container = FreshIOC.Container;
            // The sheet is built with the same container services the app uses, so the hub's state
            // decides its buttons.
            Task ShowSheet() => Models.SurveillanceHelpers.ShowSurveillanceRequestSheet(container.Resolve<IAppState>(),
                container.Resolve<ISurvellianceServiceClient>(), container.Resolve<INotificationService>(), page.CoreMethods);

            // Not awaited. The test reads the screen while the sheet is open, after a 0.5 s wait.
            ShowSheet();
            var screen = _phone.Execute("wait 0.5");
            Assert.True(screen.Contains("Test with surveillance requests") && screen.Contains("Send pos status message"), screen);
            _phone.Execute("tap Send visual control request");
            for (var i = 0; i < 40 && visual == null; i++)
                _phone.Execute("wait 0.25");
            Assert.Equal(42, visual?.PosUnit.StoreNumber);

            _phone.Execute("back");
            // With the hub stopped, the sheet shows only the unavailable note and no send buttons.
            SignedInPhone.StopHub();
            ShowSheet();
            screen = _phone.Execute("wait 0.5");
            Assert.True(screen.Contains("Surveillance service not available") && !screen.Contains("Send visual control request"), screen);
        }

        [Fact]
        public void Without_the_hub_an_answer_brings_the_reconnect_prompt()
        {
            SignedIn();
            Lane("request 42 1 AssistanceRequired");
            Until("Assistance required");
            // Stopping the backend cuts the hub, so the answer that follows cannot be sent.
            Task.Run(() => _backend.StopAsync()).Wait();
            _phone.Execute("tap SCO 1");
            _phone.Execute("tap Assistance required");
            var screen = _phone.Execute("tap Customer assisted");
            Assert.True(screen.Contains("Not connected to SignalR") && screen.Contains("[ RECONNECT ]"), screen);
            // Cancelling the prompt returns to the request's answer sheet.
            Assert.Contains("[ Customer assisted ]", _phone.Execute("tap CANCEL"));
        }
    }
}
