// The live view of a lane's cart (J19-J22) and the lane's sales history (J24), driven on the phone
// host against the servers' stand-in, whose lanes send the POSLog files in Data/.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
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
using SelfServiceMonitor.Infrastructure.PosLogService;
using SelfServiceMonitor.Infrastructure.SecureStorageService;
using SelfServiceMonitor.Models.Authentication;
using SelfServiceMonitor.Services.SurvellianceService;
using SelfServiceMonitorBackend.Contracts.StoreApi;
using SurveillanceService.Contract.Common;
using Xamarin.Forms;
using Xunit;

namespace SelfServiceMonitor.Tests.LiveSale
{
    /// <summary>
    /// xUnit never runs classes in the same collection in parallel, so these tests and the sign-in
    /// tests, which share the process-wide Console and FreshIOC container, run one after another.
    /// </summary>
    [Collection("Phone")]
    public sealed class LiveSaleTests : IAsyncLifetime
    {
        /// <summary>
        /// Collects everything written to the console during one test; the assertions search its
        /// whole text so far, so a published "start" or response counts no matter when it arrived.
        /// </summary>
        private readonly StringWriter _published = new StringWriter();
        /// <summary>
        /// Console.Out is process-wide, so the original writer is kept here and put back in
        /// DisposeAsync; otherwise later tests would keep writing into this instance's buffer.
        /// </summary>
        private readonly TextWriter _console = Console.Out;
        private WebApplication _backend;
        private string _url;
        private Phone _phone;

        /// <summary>
        /// xUnit makes a new instance and calls this before each test. The console is redirected
        /// before the backend is built so its output from the first request on is captured, and
        /// Synchronized guards the buffer because the server writes from request threads while the
        /// test reads it.
        /// </summary>
        public async Task InitializeAsync()
        {
            // The stand-in prints what the app publishes ("app -> group: target json").
            Console.SetOut(TextWriter.Synchronized(_published));
            // Port 0 lets the OS choose a free port, so the real address is only known from Urls
            // after StartAsync has run.
            _backend = global::Backend.Program.BuildApp(new[] { "--urls", "http://127.0.0.1:0", "--Backend:DataFile", "backend-data.json" });
            await _backend.StartAsync();
            _url = _backend.Urls.First();
        }

        /// <summary>
        /// Teardown runs after every test, including a failed one. The null check matters because
        /// the POSLog parsing test never calls SignedIn and so never creates a phone.
        /// </summary>
        public async Task DisposeAsync()
        {
            SignedInPhone.StopHub();
            _phone?.Dispose();
            await _backend.DisposeAsync();
            Console.SetOut(_console);
        }

        /// <summary>
        /// Signs in to store 42 as mia.berg with the stand-in's tokens, as the sign-in pages leave it,
        /// and shows the monitor.
        /// </summary>
        private string SignedIn(bool tablet = false)
        {
            // A fresh GUID-named data directory per test keeps stored sign-in and settings from
            // one test out of the next, while a setting saved during a test still persists for the
            // rest of that test.
            _phone = new Phone(dataDirectory: Path.Combine(Path.GetTempPath(), "livesale-tests-" + Guid.NewGuid()), tablet: tablet);
            // The login page must be up before SignIn runs against the backend address.
            Assert.Contains("== LoginPage", _phone.Start());
            SignedInPhone.SignIn(_url);
            return _phone.Execute("screen");
        }

        /// <summary>
        /// Data files are resolved under the test binary's directory, not the current directory, so
        /// the lanes read the same files wherever the runner starts.
        /// </summary>
        private static string Data(string file) => Path.Combine(AppContext.BaseDirectory, "LiveSale", "Data", file);

        /// <summary>A lane command (see stubs/Backend Lanes), then the screen once the hub delivered.</summary>
        private string Lane(string command)
        {
            // The POST runs on the thread pool and is waited on synchronously, so the blocking
            // wait is made outside any synchronization context of the calling thread.
            var sent = Task.Run(() => new HttpClient().PostAsync(_url + "/lanes/command", new StringContent(command))).Result;
            // On failure, the server's response body becomes the assertion message.
            Assert.True(sent.IsSuccessStatusCode, sent.Content.ReadAsStringAsync().Result);
            // Gives the hub a second to deliver the lane's message before the screen is read;
            // reading at once could still show the previous state.
            _phone.Execute("wait 1");
            return _phone.Execute("screen");
        }

        /// <summary>Opens the live view of lane 42/1 from its sheet, as a person does.</summary>
        private string OpenLiveView()
        {
            // Opens lane 1's sheet; its "View sale" button then leads to the live page.
            _phone.Execute("tap SCO 1");
            var screen = _phone.Execute("tap View sale");
            Assert.Contains("(CartLiveSalePage)", screen);
            return screen;
        }

        [Fact]
        public void Live_view_follows_the_lanes_POSLog_answers_it_and_closes_when_the_lane_goes_inactive()
        {
            SignedIn();
            OpenLiveView();
            // Opening the live view publishes a start request with "start":true, which the backend
            // echoes to the console.
            Assert.Contains("\"start\":true", _published.ToString());

            // The command gives store 42, lane 1 and the POSLog file that lane sends.
            var screen = Lane("status 42 1 " + Data("lane1-sale.xml"));
            // The unit price is 21.90 and the line total is 43.80 = 2 × 21.90; the -5.00 discount
            // is shown separately on the line.
            Assert.Contains("- 2pcs Whole milk 1 l x 21.90 -5.00 43.80", screen);
            Assert.Contains("Total 278.20 NOK", screen);

            screen = Lane("status 42 1 " + Data("lane1-return.xml"));
            Assert.Contains("- 1pcs Wool scarf x 99.00 99.00 Gift", screen);
            // A return line shows quantity -1 and total -59.90 = -1 × 59.90, followed by the
            // reason text.
            Assert.Contains("- -1pcs Coffee 500 g x 59.90 -59.90 Return Customer changed mind", screen);
            Assert.Contains("Total 317.30 NOK", screen);

            // Not a POSLog, and another lane's status: the receipt stays.
            screen = Lane("status 42 1 " + Data("not-a-poslog.txt"));
            // Text that is not a POSLog produces the error message on screen.
            Assert.Contains("An error has occurred!", screen);
            // A status for lane 2 must not replace lane 1's receipt; the assertion checks that an
            // item from the earlier receipt is still listed.
            screen = Lane("status 42 2 " + Data("lane1-sale.xml"));
            Assert.Contains("Coffee 500 g", screen);

            // "Age control" is the text shown for an AgeVerification request; approving it
            // publishes a SurveillanceResponse and leaves the live page open.
            Lane("request 42 1 AgeVerification");
            _phone.Execute("tap Age control");
            screen = _phone.Execute("tap Approve");
            Assert.Contains("(CartLiveSalePage)", screen);
            Assert.Contains("SurveillanceResponse {\"messageText\":null,\"surveillanceType\":\"AgeVerification\"", _published.ToString());

            // An inactivity timeout closes the live page, returns to the monitor and publishes
            // "start":false.
            screen = Lane("request 42 1 InactivityTimeout");
            Assert.Contains("(SelfServiceMonitorPage)", screen);
            Assert.Contains("\"start\":false", _published.ToString());
        }

        [Fact]
        public void Side_tab_of_a_tablet_held_horizontally_follows_the_lane_until_it_goes_inactive()
        {
            // A tablet turned to landscape shows the cart in a side tab next to the monitor, not
            // on its own page, so no "View sale" tap is needed.
            SignedIn(tablet: true);
            _phone.Execute("rotate");
            _phone.Execute("tap SCO 1");
            var screen = Lane("status 42 1 " + Data("lane1-return.xml"));
            // In the side tab the fields are joined by " | ", and "Total" and the amount are on
            // their own lines.
            Assert.Contains("- -1pcs | Coffee 500 g | -59.90\nTotal\n317.30 NOK", screen);

            screen = Lane("request 42 1 InactivityTimeout");
            // After the timeout the side tab no longer shows the receipt.
            Assert.DoesNotContain("Coffee 500 g", screen);
            Assert.Contains("\"start\":false", _published.ToString());
        }

        [Fact]
        public void Display_mode_is_remembered()
        {
            SignedIn();
            OpenLiveView();
            Assert.Contains("x 21.90", Lane("status 42 1 " + Data("lane1-sale.xml")));
            // Compressed view drops the unit price ("x 21.90") from each line.
            _phone.Execute("tap View");
            Assert.DoesNotContain("x 21.90", _phone.Execute("tap Compressed view"));

            var closed = _phone.Execute("tap Close");
            // The screen text is the failure message, so a wrong page can be seen in the test
            // output.
            Assert.True(closed.Contains("(SelfServiceMonitorPage)"), closed);
            var screen = OpenLiveView();
            // After the page is closed and opened again, the line still has no unit price, so the
            // chosen mode outlived the page.
            Assert.Contains("- 2pcs Whole milk 1 l -5.00 43.80", screen);
            Assert.DoesNotContain("x 21.90", screen);
        }

        [Fact]
        public void Tapped_item_opens_its_details()
        {
            SignedIn();
            OpenLiveView();
            Lane("status 42 1 " + Data("lane1-return.xml"));
            var screen = _phone.Execute("tap Coffee 500 g");
            // The bottom sheet shows the item name, its code, quantity × price, the reason and the
            // return flag.
            Assert.Contains("-- bottom sheet --\nCoffee 500 g\n7310865004703\n1 x 59.90, Customer changed mind, Return", screen);
            Assert.DoesNotContain("bottom sheet", _phone.Execute("tap Ok"));
        }

        [Fact]
        public void Sales_history_shows_the_previous_receipts_or_the_offline_state()
        {
            SignedIn();
            var screen = OpenLiveView();
            // History is listed with the higher receipt number first.
            Assert.Contains("- #119 152.30\n- #118 21.90", screen);
            screen = _phone.Execute("tap #119");
            // 2 items at 59.90 each give 119.80.
            Assert.Contains("- Coffee 500 g | 2item | 119.80", screen);
            _phone.Execute("tap Ok");
            _phone.Execute("tap Close");

            // The hub is lost: the live view cannot start.
            SignedInPhone.StopHub();
            screen = _phone.Execute("screen");
            if (screen.Contains("Not connected to SignalR"))
                _phone.Execute("tap CANCEL");
            _phone.Execute("tap SCO 2");
            screen = _phone.Execute("tap View sale");
            // The monitor reports that opening the live view needs the hub connection.
            Assert.True(screen.Contains("Not connected to SignalR"), screen);
            screen = _phone.Execute("tap CANCEL");
            // Without the hub the history area shows its offline text and no earlier receipts.
            Assert.Contains("Offline: previous sales cannot be fetched", screen);
            Assert.DoesNotContain("#57", screen);
        }

        [Fact]
        public void POSLog_return_line_is_negated_and_text_that_is_not_XML_is_refused()
        {
            // Parsing is checked directly on the static converter, without the phone or backend.
            var receipt = PosLogService.PosLogToReceipt(File.ReadAllText(Data("lane1-return.xml")));
            Assert.Equal(("42-1-120", 317.30m, CurrencyCode.NOK), (receipt.CartId, receipt.TotalAmount, receipt.Currency));
            var coffee = receipt.Items.Last();
            // A return line keeps a positive quantity of 1 but a negative total, with IsReturn
            // set.
            Assert.Equal((1m, -59.90m, true, false), (coffee.Quantity, coffee.Total, coffee.IsReturn, coffee.IsGift));
            // The first item's discount is the 5.00 shown as -5.00 on the live page.
            Assert.Equal(5.00m, receipt.Items[0].TotalDiscountAmount);
            Assert.True(receipt.Items[2].IsGift);
            // Text that is not XML makes the parser throw XmlException; it does not return an
            // empty receipt.
            Assert.Throws<System.Xml.XmlException>(() => PosLogService.PosLogToReceipt(File.ReadAllText(Data("not-a-poslog.txt"))));
        }
    }
}
