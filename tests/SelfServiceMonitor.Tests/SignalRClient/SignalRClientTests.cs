/*
 * Runs the SignalR client classes against a local HTTP server that provides the backend's access
 * endpoints, a real hub and a REST group API delivering into that hub. The first test follows a
 * client through joining a store group, starting, receiving a published message, leaving and
 * disposing, and then checks from the recorded requests which tokens and paths were used. The
 * other tests cover per-path token caching and the connection-string parser.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using SelfServiceMonitor.Tests.BackendClient;
using SurveillanceService.Client;
using SurveillanceService.Client.Security;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.Surveillance;
using Xunit;

namespace SelfServiceMonitor.Tests.SignalRClient
{
    public class SignalRClientTests
    {
        /// <summary>
        /// An empty hub; clients only connect to it, and messages reach them through its hub
        /// context from the REST endpoints.
        /// </summary>
        public class ServerlessHub : Hub { }

        /// <summary>
        /// Builds an unsigned token whose subject is the given text, so a test can read back which
        /// path a token was issued for and when it expires.
        /// </summary>
        private static string Jwt(string subject, int minutes) => new JwtSecurityTokenHandler().WriteToken(
            new JwtSecurityToken(claims: new[] { new Claim("sub", subject) }, expires: DateTime.UtcNow.AddMinutes(minutes)));

        /// <summary>
        /// The backend's signalraccess endpoints, a hub at /client/Surveillance and the service's REST
        /// group API over it. The first group PUT answers 429, publishing to group "closed" 403.
        /// </summary>
        private static Task<LocalHttpServer> StartSignalRService() => LocalHttpServer.Start(app =>
        {
            // Lets the REST handlers add connections to groups and send to them on the real hub.
            var hub = app.Services.GetRequiredService<IHubContext<ServerlessHub>>();
            // A counter shared by all PUT requests; only the first one gets 429, so a client that
            // retries ends up making two PUTs.
            var puts = 0;
            string Base(HttpContext ctx) => $"http://{ctx.Request.Host}";
            app.MapGet("/api/signalraccess/hub/{hub}/information", (string hub, HttpContext ctx) =>
                new { endpoint = Base(ctx), name = hub, clientUrl = $"{Base(ctx)}/client/{hub}" });
            app.MapGet("/api/signalraccess/hub/{hub}/accesstoken", (string hub, HttpContext ctx) =>
                new { bearerToken = "hub-token", endpoint = Base(ctx), clientUrl = $"{Base(ctx)}/client/{hub}", expirationInMinutes = 0 });
            // "empty" returns an empty token, "short" one expiring a minute inside the refresh
            // threshold, and any other path a token with the full lifetime.
            app.MapGet("/api/signalraccess/api/accesstoken", (string urlPath) =>
                new { bearerToken = urlPath == "empty" ? "" : Jwt(urlPath, urlPath == "short" ? SignalRToken.ExpirationThresholdInMinutes - 1 : SignalRToken.ExpirationInMinutes) });
            app.MapPut("/api/v1/hubs/Surveillance/groups/{group}/connections/{id}", async (string group, string id) =>
            {
                if (++puts == 1) return Results.StatusCode(429);
                await hub.Groups.AddToGroupAsync(id, group);
                return Results.Ok();
            });
            app.MapDelete("/api/v1/hubs/Surveillance/groups/{group}/connections/{id}", async (string group, string id) =>
            {
                await hub.Groups.RemoveFromGroupAsync(id, group);
                return Results.Ok();
            });
            app.MapPost("/api/v1/hubs/Surveillance/groups/{group}", async (string group, JsonElement envelope) =>
            {
                if (group == "closed") return Results.StatusCode(403);
                // Each argument is cloned so it stays valid after the request's JSON document is
                // released, and it is then sent on unchanged under the envelope's target.
                var arguments = envelope.GetProperty("arguments").EnumerateArray().Select(a => (object)a.Clone()).ToArray();
                await hub.Clients.Group(group).SendCoreAsync(envelope.GetProperty("target").GetString(), arguments);
                return Results.Accepted();
            });
            app.MapHub<ServerlessHub>("/client/Surveillance");
        }, services => services.AddSignalR());

        [Fact]
        public async Task HubClient_JoinsTheStoreGroupOverRestAndReceivesWhatIsPublishedToIt()
        {
            await using var server = await StartSignalRService();
            var provider = new ApplicationSignalREndpointProvider(new SignalRAccessClient(server.Client("backend")));
            var url = await provider.GetSignalRHubClientUrl("Surveillance");
#pragma warning disable CS0618 // the app uses this constructor
            // The obsolete-constructor warning is suppressed only around this one call.
            var hubClient = new SignalRServerlessHubClient(provider, "Surveillance", url);
#pragma warning restore CS0618
            var received = new TaskCompletionSource<StartLiveSaleView>();
            // The handler completes the waiting task with the first message; TrySetResult ignores
            // any later one.
            hubClient.AddEventHandler<StartLiveSaleView>(StartLiveSaleView.SignalRTarget, m => Task.FromResult(received.TrySetResult(m)));
            var group = SurveillanceSignalRHub.GetStoreSubscriptionGroupName(12);

            // The group is joined before StartAsync; the assertions below check the membership PUT
            // used the connection id read after start.
            await hubClient.JoinGroupAsync(group);
            await hubClient.StartAsync();
            var connectionId = hubClient.ConnectionId;
            await hubClient.GroupMessageAsync(group, StartLiveSaleView.SignalRTarget,
                new StartLiveSaleView { Header = new SignalRMessageHeader(), PosUnit = new PosUnit { StoreNumber = 12, PosNumber = 3 }, Start = true });
            // The wait is bounded so a message that never arrives fails the test after 10 seconds
            // rather than hanging.
            var message = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
            // Publishing to "closed" gets 403, which the client raises as HttpRequestException.
            await Assert.ThrowsAsync<HttpRequestException>(() => hubClient.GroupMessageAsync("closed", "Any", 1));
            await hubClient.LeaveGroupAsync(group);
            await hubClient.DisposeAsync();

            Assert.Equal((HubConnectionState.Disconnected, 3, true), (hubClient.ConnectionState, message.PosUnit.PosNumber, message.Start));
            var requests = server.Requests.ToList();
            // Negotiation carried the bearer token from the hub access-token endpoint.
            Assert.Contains(requests, r => r.PathAndQuery.StartsWith("/client/Surveillance/negotiate") && r.Authorization == "Bearer hub-token");
            var membership = $"/api/v1/hubs/Surveillance/groups/{group}/connections/{connectionId}";
            var puts = requests.Where(r => r.Method == "PUT").ToList();
            // Two PUTs: the first got 429 and the second succeeded, both to the same membership
            // path.
            Assert.Equal(2, puts.Count);
            Assert.All(puts, r => Assert.Equal(membership, r.PathAndQuery));
            // The first PUT's token has the membership path as its subject, so tokens are issued
            // per REST path.
            Assert.EndsWith(membership, new JwtSecurityToken(puts[0].Authorization["Bearer ".Length..]).Subject);
            // Only one token was fetched for the two PUTs, so the retry reused it.
            Assert.Single(requests, r => r.PathAndQuery.StartsWith("/api/signalraccess/api/accesstoken") && r.PathAndQuery.EndsWith(membership));
            var publish = Assert.Single(requests, r => r.Method == "POST" && r.PathAndQuery == $"/api/v1/hubs/Surveillance/groups/{group}");
            using var envelope = JsonDocument.Parse(publish.Body);
            Assert.Equal("StartLiveSaleView", envelope.RootElement.GetProperty("target").GetString());
            // The published argument is serialized in camelCase.
            Assert.Equal(12, envelope.RootElement.GetProperty("arguments")[0].GetProperty("posUnit").GetProperty("storeNumber").GetInt32());
            Assert.Single(requests, r => r.Method == "DELETE" && r.PathAndQuery == membership);
        }

        [Fact]
        public async Task CachedAccessTokenProvider_KeepsATokenUntilFiveMinutesBeforeItExpires()
        {
            await using var server = await StartSignalRService();
            var provider = new ApplicationSignalREndpointProvider(new SignalRAccessClient(server.Client("backend")));
            // Counts the token fetches made for one path.
            int Fetches(string urlPath) => server.Requests.Count(r => r.PathAndQuery == $"/api/signalraccess/api/accesstoken?urlPath={urlPath}");

            foreach (var urlPath in new[] { "long", "short" })
            {
                // "long" gets a token far from expiry, which the second call reuses (1 fetch);
                // "short" is already inside the threshold, so the second call fetches again (2
                // fetches).
                var tokens = new CachedAccessTokenProvider(urlPath, provider);
                Assert.Equal(urlPath, new JwtSecurityToken(await tokens.GetToken()).Subject);
                await tokens.GetToken();
            }

            Assert.Equal((1, 2), (Fetches("long"), Fetches("short")));
            // An empty token from the server is refused with InvalidOperationException.
            await Assert.ThrowsAsync<InvalidOperationException>(() => new CachedAccessTokenProvider("empty", provider).GetToken());
        }

        [Fact]
        public void ConnectionString_NeedsEndpointAndAccessKeyOnce()
        {
            // The trailing slash is dropped from the endpoint, and the Version part is accepted
            // without being returned.
            var parsed = SignalRConnectionString.Parse("Endpoint=http://127.0.0.1:8080/;AccessKey=a2V5=;Version=1.0;");

            Assert.Equal(("http://127.0.0.1:8080", "a2V5="), (parsed.Endpoint, parsed.AccessKey));
            // Keys are matched regardless of case, so "Endpoint" and "endpoint" count as the same
            // key given twice, which throws.
            Assert.Throws<InvalidOperationException>(() => SignalRConnectionString.Parse("Endpoint=http://a;endpoint=http://b;AccessKey=k"));
            // Without an AccessKey, TryParse returns false and sets the result to null.
            Assert.False(SignalRConnectionString.TryParse("Endpoint=http://127.0.0.1;Version=1.0", out var missing));
            Assert.Null(missing);
        }
    }
}
