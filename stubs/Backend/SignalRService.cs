// Stands for the Azure SignalR service in serverless mode: the client hub endpoint (/client/?hub=<hub>) that the
// SignalR client negotiates and connects to with a hub access token, and the REST API (/api/v1/hubs/{hub}/...)
// that publishes to a group and adds or removes a connection. Each published message goes to the group's
// connections with its target and arguments as sent; surveillance traffic is also kept for the cached controls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.SignalR;
using SurveillanceService.Contract.SignalR;
using SurveillanceService.Contract.Surveillance;

namespace Backend
{
    public class ClientHub : Hub
    {
        private readonly Relay _relay;

        public ClientHub(Relay relay) => _relay = relay;

        public override Task OnConnectedAsync()
        {
            _relay.Connections[Context.ConnectionId] = Relay.HubKey(Context.GetHttpContext()?.Request.Query["hub"]);
            return base.OnConnectedAsync();
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            _relay.Connections.TryRemove(Context.ConnectionId, out _);
            return base.OnDisconnectedAsync(exception);
        }
    }

    public class Relay
    {
        private readonly IHubContext<ClientHub> _hub;
        private readonly CachedControls _controls;

        /// <summary>Connected clients: connection id to hub name.</summary>
        public ConcurrentDictionary<string, string> Connections { get; } = new();

        public Relay(IHubContext<ClientHub> hub, CachedControls controls)
        {
            _hub = hub;
            _controls = controls;
        }

        public static string HubKey(string hub) => (hub ?? "").ToLowerInvariant();
        private static string GroupKey(string hub, string group) => HubKey(hub) + "/" + group;

        /// <summary>Sends the invocation to every connection of the group; messages from the app are printed for the lanes.</summary>
        public Task Publish(string hub, string group, string target, JsonElement[] arguments, bool fromApp)
        {
            if (HubKey(hub) == HubKey(SurveillanceSignalRHub.Name))
                _controls.Observe(target, arguments);
            if (fromApp)
                Console.WriteLine($"app -> {group}: {target} {string.Join(" ", arguments.Select(a => a.GetRawText()))}");
            return _hub.Clients.Group(GroupKey(hub, group)).SendCoreAsync(target, arguments.Cast<object>().ToArray());
        }

        public async Task<bool> AddToGroup(string hub, string group, string connectionId)
        {
            // The client may ask right after its handshake, a moment before the hub has registered the connection.
            string connectionHub;
            for (var wait = 0; !Connections.TryGetValue(connectionId, out connectionHub) && wait < 20; wait++)
                await Task.Delay(50);
            if (connectionHub != HubKey(hub))
                return false;
            await _hub.Groups.AddToGroupAsync(connectionId, GroupKey(hub, group));
            return true;
        }

        public Task RemoveFromGroup(string hub, string group, string connectionId) => _hub.Groups.RemoveFromGroupAsync(connectionId, GroupKey(hub, group));

        public static string ClientUrl(HttpRequest request, string hub) => $"{SignIn.BaseUrl(request)}/client/?hub={HubKey(hub)}";

        /// <summary>The audience a SignalR token must carry for this request: the hub client URL or the REST URL.</summary>
        public static string ExpectedAudience(HttpRequest request) => request.Path.StartsWithSegments("/client")
            ? ClientUrl(request, request.Query["hub"])
            : SignIn.BaseUrl(request) + request.PathBase + request.Path;

        public void Map(WebApplication app)
        {
            app.MapHub<ClientHub>("/client").RequireAuthorization(Program.SignalRPolicy);

            var rest = app.MapGroup("/api/v1/hubs/{hub}").RequireAuthorization(Program.SignalRPolicy);
            rest.MapPost("/groups/{group}", async (string hub, string group, HttpRequest request) =>
            {
                Envelope envelope;
                try { envelope = await JsonSerializer.DeserializeAsync<Envelope>(request.Body, BackendData.Json); }
                catch (JsonException) { envelope = null; }
                if (string.IsNullOrEmpty(envelope?.Target))
                    return Results.BadRequest();
                await Publish(hub, group, envelope.Target, envelope.Arguments ?? Array.Empty<JsonElement>(), fromApp: true);
                return Results.Accepted();
            });
            rest.MapPut("/groups/{group}/connections/{connectionId}", async (string hub, string group, string connectionId) =>
                await AddToGroup(hub, group, connectionId) ? Results.Ok() : Results.NotFound());
            rest.MapDelete("/groups/{group}/connections/{connectionId}", async (string hub, string group, string connectionId) =>
            {
                await RemoveFromGroup(hub, group, connectionId);
                return Results.Ok();
            });

            // The backend's side of the service: where the hub is and tokens for it, for a signed-in caller.
            var access = app.MapGroup("/api/signalraccess").RequireAuthorization(Program.BackendPolicy);
            access.MapGet("/hub/{hubName}/information", (string hubName, HttpRequest r) =>
                new HubInformationResponse(hubName) { Endpoint = SignIn.BaseUrl(r), ClientUrl = new Uri(ClientUrl(r, hubName)) });
            access.MapGet("/hub/{hubName}/accesstoken", (string hubName, HttpContext c, Tokens tokens) =>
            {
                var clientUrl = ClientUrl(c.Request, hubName);
                return new HubAccessTokenResponse
                {
                    BearerToken = tokens.CreateSignalR(clientUrl, Claims(c)),
                    Endpoint = SignIn.BaseUrl(c.Request),
                    ClientUrl = new Uri(clientUrl),
                    ExpirationInMinutes = (int)tokens.SignalRTokenLifetime.TotalMinutes
                };
            });
            access.MapGet("/api/accesstoken", (string urlPath, HttpContext c, Tokens tokens) =>
                urlPath != null && urlPath.StartsWith(SignIn.BaseUrl(c.Request) + "/api/v1/hubs/", StringComparison.OrdinalIgnoreCase)
                    ? Results.Ok(new ApiAccessTokenResponse { BearerToken = tokens.CreateSignalR(urlPath, Claims(c)) })
                    : Results.BadRequest("urlPath must be a REST URL of this SignalR service"));
        }

        private static Dictionary<string, object> Claims(HttpContext c) => new()
        {
            ["nameid"] = c.User.FindFirst("sub")?.Value ?? "",
            ["lrstid"] = c.User.FindFirst("tenant")?.Value ?? ""
        };

        private class Envelope
        {
            public string Target { get; set; }
            public JsonElement[] Arguments { get; set; }
        }
    }

    /// <summary>
    /// The backend's cache of controls per store and lane: requests published and not yet answered, and the
    /// answered ones (matched by the response's correlation id).
    /// </summary>
    public class CachedControls
    {
        public class Entry
        {
            public int PosUnitNumber { get; set; }
            public List<SurveillanceRequest> Requests { get; set; } = new();
            public List<SurveillanceRequest> RequestsInactive { get; set; } = new();
        }

        private readonly Dictionary<(int Store, int Pos), Entry> _entries = new();

        public void Observe(string target, JsonElement[] arguments)
        {
            if (arguments.Length != 1 || arguments[0].ValueKind != JsonValueKind.Object)
                return;
            try
            {
                if (target == SurveillanceRequest.SignalRTarget)
                {
                    var request = arguments[0].Deserialize<SurveillanceRequest>(JsonSerialization.DefaultOptions);
                    lock (_entries)
                        EntryOf(request.PosUnit.StoreNumber, request.PosUnit.PosNumber).Requests.Add(request);
                }
                else if (target == SurveillanceResponse.SignalRTarget)
                {
                    var response = arguments[0].Deserialize<SurveillanceResponse>(JsonSerialization.DefaultOptions);
                    lock (_entries)
                        foreach (var entry in _entries.Where(e => e.Key.Store == response.PosUnit.StoreNumber).Select(e => e.Value))
                            foreach (var answered in entry.Requests.Where(r => r.Header.CorrelationId == response.Header.CorrelationId).ToList())
                            {
                                entry.Requests.Remove(answered);
                                entry.RequestsInactive.Add(answered);
                            }
                }
            }
            catch (JsonException)
            {
                // Not a surveillance message this cache understands: it is relayed all the same.
            }
        }

        public List<Entry> ForStore(int storeNumber)
        {
            lock (_entries)
                return _entries.Where(e => e.Key.Store == storeNumber).OrderBy(e => e.Key.Pos)
                    .Select(e => new Entry { PosUnitNumber = e.Key.Pos, Requests = e.Value.Requests.ToList(), RequestsInactive = e.Value.RequestsInactive.ToList() }).ToList();
        }

        private Entry EntryOf(int store, int pos)
        {
            if (!_entries.TryGetValue((store, pos), out var entry))
                _entries[(store, pos)] = entry = new Entry { PosUnitNumber = pos };
            return entry;
        }
    }
}
