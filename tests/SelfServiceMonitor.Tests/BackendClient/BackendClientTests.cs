/*
 * Runs each backend API client against a LocalHttpServer that answers fixed routes, then checks
 * both the parsed result and what was sent. Every client gets its HttpClient from server.Client
 * with its own bearer token, so AssertSent also proves that the token travels on each call. The
 * tests cover path building, JSON mapping, empty bodies and failed statuses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using SelfServiceMonitorBackend.Client.AuthorizationApi;
using SelfServiceMonitorBackend.Client.CachedControlsApi;
using SelfServiceMonitorBackend.Client.ConfigurationApi;
using SelfServiceMonitorBackend.Client.LoginApi;
using SelfServiceMonitorBackend.Client.NotificationHubAccessApi;
using SelfServiceMonitorBackend.Client.SalesHistoryApi;
using SelfServiceMonitorBackend.Contracts.AuthorizationApi;
using SelfServiceMonitorBackend.Contracts.NotificationHubAccessApi;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.Surveillance;
using TALMEVIO.Http.Client.Rest;
using Xunit;

namespace SelfServiceMonitor.Tests.BackendClient
{
    public class BackendClientTests
    {
        /// <summary>
        /// Compares the recorded requests, in arrival order, with the expected lines of method,
        /// path with query and Authorization header; an extra or a missing request fails the test
        /// too.
        /// </summary>
        private static void AssertSent(LocalHttpServer server, params string[] calls) =>
            Assert.Equal(calls, server.Requests.Select(r => $"{r.Method} {r.PathAndQuery} {r.Authorization}"));

        [Fact]
        public async Task LoginApi_ReadsTheTenantAuthorityUrl()
        {
            // The answer body is a JSON string, so the client must strip its quotes to return the
            // bare URL.
            await using var server = await LocalHttpServer.Start(("GET /api/LoginApi/authorityUrl/tenant-7", 200, "\"http://127.0.0.1/signin/tenant-7\""));

            var url = await new LoginApiClient(server.Client("t1")).GetTenantLoginUrl("tenant-7");

            Assert.Equal("http://127.0.0.1/signin/tenant-7", url);
            AssertSent(server, "GET /api/LoginApi/authorityUrl/tenant-7 Bearer t1");
        }

        [Fact]
        public async Task AuthorizationApi_LimitsStoresAndPermissionsToTheProfilesAccess()
        {
            // The profile grants store 2 only, so of the two stores the store list sends, only
            // South stays accessible.
            await using var server = await LocalHttpServer.Start(
                ("GET /api/UserProfiles", 200, """
                    {"username":"anna","language":"sv-SE","region":"SE","userPermissions":{
                      "storeAccess":{"level":"SelectedStores","stores":[{"storeNo":2}]},
                      "permissions":["selfservicemonitor_switchenvironment","Reports"],
                      "scopedPermissions":[{"permission":"SelfServiceMonitor_SwitchEnvironment","storeAccess":{"level":"AllStores","stores":[]}}]}}
                    """),
                ("GET /api/StoreApi", 200, """[{"storeNo":1,"name":"North"},{"storeNo":2,"name":"South"}]"""));

            var access = await new AuthorizationApiClient(server.Client("t2")).GetUserAccess();

            Assert.Equal("South", Assert.Single(access.AccessibleStores).Name);
            Assert.Equal(("sv-SE", "SE"), (access.Language, access.Region));
            // Three permission entries become exactly two: the scoped switch-environment
            // permission keeps its own AllStores level, and the other permission carries the
            // profile's SelectedStores level with store 2.
            Assert.Collection(access.UserPermissions,
                p => Assert.Equal((CashierOperation.SelfServiceMonitor_SwitchEnvironment, AccessLevel.AllStores), (p.CashierOperation, p.AccessLevel)),
                p =>
                {
                    Assert.Equal(AccessLevel.SelectedStores, p.AccessLevel);
                    Assert.Equal(new[] { 2 }, p.StoreNumbers);
                });
            // There are two calls in this order: the profile first, then the store list.
            AssertSent(server, "GET /api/UserProfiles Bearer t2", "GET /api/StoreApi Bearer t2");
        }

        [Fact]
        public async Task ConfigurationApi_ReadsTheStoresLayout()
        {
            // The layout's keys are POS numbers as JSON strings; the client exposes them as a
            // dictionary indexed by the integer 3.
            await using var server = await LocalHttpServer.Start(("GET /api/Configuration/GetConfiguration/5", 200,
                """{"isSaleHistoryEnabled":true,"posUnitsLayout":{"3":{"group":"Exit","row":1,"column":2}}}"""));

            var configuration = await new ConfigurationApiClient(server.Client("t3")).GetConfiguration(5);

            Assert.True(configuration.IsSaleHistoryEnabled);
            Assert.Equal(("Exit", 1, 2), (configuration.PosUnitsLayout[3].Group, configuration.PosUnitsLayout[3].Row, configuration.PosUnitsLayout[3].Column));
            AssertSent(server, "GET /api/Configuration/GetConfiguration/5 Bearer t3");
        }

        [Fact]
        public async Task CachedControlsApi_ReadsControlsAndTreatsEmptyBodies()
        {
            var request = SurveillanceRequest.CreateAgeControlRequest(new SignalRMessageHeader(), new PosUnit { StoreNumber = 5, PosNumber = 3 },
                "5-3-9", new SurveillanceSaleInformation(), new AgeVerificationRequest { RequiredAge = 18 });
            // The controls list is built from a real SurveillanceRequest with
            // JsonSerialization.DefaultOptions, so the test checks that the client reads back its
            // type and cart ID.
            var controls = JsonSerializer.Serialize(new[] { new { posUnitNumber = 3, requests = new[] { request }, requestsInactive = new object[0] } },
                JsonSerialization.DefaultOptions);
            await using var server = await LocalHttpServer.Start(
                ("GET /api/CachedControls/GetControls/5", 200, controls),
                ("GET /api/CachedControls/GetControls/6", 200, ""),
                ("GET /api/CachedControls/GetRegisters/6", 200, ""));
            // One client serves both store 5, which has controls, and store 6, whose answers are
            // empty.
            var client = new CachedControlsApiClient(server.Client("t4"));

            var entry = Assert.Single(await client.GetControls(5));
            var received = Assert.Single(entry.Requests);

            Assert.Equal((3, SurveillanceType.AgeVerification, "5-3-9"), (entry.PosUnitNumber, received.SurveillanceType, received.CartID));
            Assert.Empty(entry.RequestsInactive);
            // A 200 answer with an empty body gives an empty list for controls but null for
            // registers.
            Assert.Empty(await client.GetControls(6));
            Assert.Null(await client.GetRegisters(6));
        }

        [Fact]
        public async Task SalesHistoryApi_ReadsHistoryAndReportsAFailedStatusWithItsBody()
        {
            await using var server = await LocalHttpServer.Start(
                ("GET /api/SalesHistory/GetSalesHistoryForCacheRegister/5/3", 200,
                    """{"posUnitNumber":3,"previousReceipt":{"cartId":"c-1","totalAmount":12.5}}"""),
                ("GET /api/SalesHistory/GetSalesHistoryForCacheRegister/5/4", 500, "\"POS 4 unknown\""));
            var client = new SalesHistoryApiClient(server.Client("t5"));

            var history = await client.GetSalesHistoryForCacheRegister(5, 3);
            // A 500 answer throws HttpOperationException, which carries the status and the raw
            // body with its quotes included.
            var error = await Assert.ThrowsAsync<HttpOperationException>(() => client.GetSalesHistoryForCacheRegister(5, 4));

            Assert.Equal(("c-1", 12.5m), (history.PreviousReceipt.CartId, history.PreviousReceipt.TotalAmount));
            // A receipt absent from the JSON stays null rather than failing the read.
            Assert.Null(history.OneBeforePreviousReceipt);
            Assert.Equal((HttpStatusCode.InternalServerError, "\"POS 4 unknown\""), (error.StatusCode, error.ResponseContent));
        }

        [Fact]
        public async Task NotificationHubAccessApi_RegistersAndUnregistersTheDevice()
        {
            await using var server = await LocalHttpServer.Start(
                ("GET /api/NotificationHubAccess/connectionString", 200, "\"Endpoint=sb://127.0.0.1/;SharedAccessKeyName=Listen\""),
                ("POST /api/NotificationHubAccess/register/inst-1", 200, ""),
                ("DELETE /api/NotificationHubAccess/unregister/inst-1", 200, ""));
            var client = new NotificationHubAccessApiClient(server.Client("t6"));

            // The connection string comes back without the JSON quotes the server sent.
            Assert.Equal("Endpoint=sb://127.0.0.1/;SharedAccessKeyName=Listen", await client.GetConnectionString());
            await client.RegisterDevice("inst-1", new Dictionary<SurveillanceType, NotificationTemplateDetails>
            {
                [SurveillanceType.AgeVerification] = new() { Title = "Age check", Body = "POS 3" }
            });
            await client.UnregisterDevice("inst-1");

            AssertSent(server, "GET /api/NotificationHubAccess/connectionString Bearer t6",
                "POST /api/NotificationHubAccess/register/inst-1 Bearer t6", "DELETE /api/NotificationHubAccess/unregister/inst-1 Bearer t6");
            // The second recorded request is the POST; its body keys the dictionary by the enum's
            // name and writes the template's properties in camelCase.
            Assert.Equal("""{"AgeVerification":{"title":"Age check","body":"POS 3"}}""", server.Requests.ElementAt(1).Body);
        }
    }
}
