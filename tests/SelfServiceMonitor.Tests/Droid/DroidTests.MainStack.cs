// The side menu, the store set-up QR code and push notifications, on the main app stack.
using System.Linq;
using FreshMvvm;
using SelfServiceMonitor.Infrastructure.AppState;
using Xunit;

namespace SelfServiceMonitor.Tests.Droid
{
    public sealed partial class DroidTests
    {
        [Fact]
        public void Push_registers_tags_the_store_shows_notifications_opens_the_request_and_unregisters()
        {
            // The half-second wait comes before the checks that sign-in fetched the hub connection
            // string once and registered this installation.
            SignedIn();
            Do("wait 0.5");
            var installation = WindowsAzure.Messaging.NotificationHubs.NotificationHub.InstallationId;
            Assert.Single(Http("GET", "/api/NotificationHubAccess/connectionString 200"));
            Assert.NotEmpty(Http("POST", $"/api/NotificationHubAccess/register/{installation} 200"));

            // A push tagged for store 43 is not delivered, because the signed-in store is 42.
            Assert.StartsWith("! push not delivered: this installation has no tag Store-43", Do("push {\"title\":\"x\",\"tag\":\"Store-43\"}"));
            // The backend creates an age-control request for store 42, POS 3; its reply ends with
            // the correlation ID that the push data refers to.
            var correlation = Lane("request 42 3 AgeVerification").Split("correlation ").Last().Trim();
            Do("wait 1");
            var push = "{\"title\":\"Age control\",\"body\":\"Register 3 needs an age check\",\"tag\":\"Store-42\",\"data\":{\"posUnit\":\"3\",\"corellationId\":\"" + correlation + "\"}}";
            Assert.Contains("[notification] Age control: Register 3 needs an age check", Do("push " + push));

            var sheet = Do("open-push " + correlation);
            // Opening the push stores its correlation ID in the app state and shows the bottom
            // sheet for POS 3.
            Assert.Equal(correlation, FreshIOC.Container.Resolve<IAppState>().PushNotificationInfo.Get().CorrelationId);
            Assert.Contains("-- bottom sheet --\nSCO 3", sheet);

            // With the screen off the system shows it; its tap brings the app back to the same lane.
            Do("back");
            Do("screen-off");
            Assert.Contains("[notification] Age control", Do("push " + push));
            Assert.Contains("-- bottom sheet --\nSCO 3", Do("open-push " + correlation));

            Do("back");
            Do("tap Menu");
            Assert.Contains("== LoginPage", Do("tap Logout"));
            // Logout unregisters the installation, after which pushes to the store tag no longer
            // arrive.
            Assert.NotEmpty(Http("DELETE", $"/api/NotificationHubAccess/unregister/{installation} 200"));
            Assert.StartsWith("! push not delivered", Do("push " + push));
        }

        [Fact]
        public void Side_menu_shows_user_and_entries_and_the_store_qr_sets_up_another_phone()
        {
            SignedIn();
            var menu = Do("tap Menu");
            Assert.Contains("Mia Berg", menu);
            Assert.Contains("[ Application settings ]", menu);
            Assert.Contains("[ Setup Self-Service Monitor ]", menu);
            // No app on the emulated phone handles the settings link, so the tap reports that
            // instead of opening one.
            Assert.Contains("[android] no app on this phone handles", Do("tap Application settings"));

            var page = Do("tap Setup Self-Service Monitor");
            Assert.Contains("== Setup Self-Service Monitor", page);
            Assert.Contains("Harbour Street", page);
            // Substring(10) drops the ten characters of "[QR_CODE: " and TrimEnd drops the closing
            // bracket, which leaves the JSON shown in the code.
            var qr = page.Split('\n').Single(l => l.StartsWith("[QR_CODE: ")).Substring(10).TrimEnd(']');
            var code = Newtonsoft.Json.JsonConvert.DeserializeObject<SelfServiceMonitor.Models.Authentication.StoreQrCode>(qr);
            Assert.Equal((42, "Harbour Street", "north"), (code.StoreInfo.StoreNo, code.StoreInfo.Name, code.TenantId));
            Assert.Contains("== Self-Service Monitor", Do("back"));

            // The QR code read on another phone sets that one up for the same store.
            Start();
            Do("tap You are logged in with the cashier ID");
            Assert.Contains("Harbour Street", Do("scan " + qr));
        }
    }
}
