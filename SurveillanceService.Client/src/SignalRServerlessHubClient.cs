using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using SurveillanceService.Client.Security;

namespace SurveillanceService.Client;

/// <summary>
/// Wraps a hub connection and remembers joined groups, because groups must be re-added through the
/// REST API after StartAsync and after every automatic reconnect.
/// </summary>
public class SignalRServerlessHubClient : ISignalRServerlessHubClient, IAsyncDisposable
{
    private readonly HubConnection _hubConnection;
    private readonly ISignalRServerlessApiClient _signalRServerlessApiClient;
    /// <summary>
    /// A plain HashSet that is not synchronised; joins, leaves and the reconnect rejoin must not
    /// run at the same time.
    /// </summary>
    private readonly HashSet<string> _joinedGroups;

    [Obsolete("Use the constructor with HttpClient")]
    public SignalRServerlessHubClient(ISignalREndpointProvider signalREndpointProvider, string hubName,
        string hubClientUrl)
    {
        _signalRServerlessApiClient =
            new SignalRServerlessApiClient(
                signalREndpointProvider,
                hubName);
        _joinedGroups = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        _hubConnection = new HubConnectionBuilder()
            .WithUrl(hubClientUrl,
                options => { options.AccessTokenProvider = async () =>
                    {
                        // Called on every connect and reconnect. The endpoint provider returns its
                        // cached token until it expires.
                        var connectionDetails = await signalREndpointProvider.GetConnectionDetails(hubName);
                        return connectionDetails.AccessToken;
                    };
                })

            // Configure HubConnection to respond with JSON. This could be omitted as it is the default format used by SingalR.
            .AddJsonProtocol(options => { options.PayloadSerializerOptions = JsonSerialization.DefaultOptions; })
            .WithAutomaticReconnect()
            .Build();
        // Subscribed before any caller handlers, so groups are rejoined before caller Reconnected
        // handlers run.
        _hubConnection.Reconnected += Reconnected;
    }

    public SignalRServerlessHubClient(ISignalREndpointProvider signalREndpointProvider, string hubName,
        string hubClientUrl, HttpClient httpClient)
    {
        _signalRServerlessApiClient =
            new SignalRServerlessApiClient(
                signalREndpointProvider,
                hubName,
                httpClient);
        _joinedGroups = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        _hubConnection = new HubConnectionBuilder()
            .WithUrl(hubClientUrl,
                options => { options.AccessTokenProvider = async () =>
                    {
                        var connectionDetails = await signalREndpointProvider.GetConnectionDetails(hubName);
                        return connectionDetails.AccessToken;
                    };
                })

            // Configure HubConnection to respond with JSON. This could be omitted as it is the default format used by SingalR.
            .AddJsonProtocol(options => { options.PayloadSerializerOptions = JsonSerialization.DefaultOptions; })
            .WithAutomaticReconnect()
            .Build();
        _hubConnection.Reconnected += Reconnected;
    }

    /// <summary>
    /// Gets the connection ID.
    /// </summary>
    public string ConnectionId
    {
        get
        {
            var connectionId = _hubConnection.ConnectionId;
            // ConnectionId is null before start and after stop, so this throws instead of
            // returning an empty id.
            if (string.IsNullOrEmpty(connectionId))
            {
                throw new NotSupportedException("The hub must be started before connection id is available");
            }
            return connectionId!;
        }
    }

    /// <summary>
    /// Gets the state of the underlying connection.
    /// </summary>
    public HubConnectionState ConnectionState => _hubConnection.State;

    /// <summary>
    /// Registers a handler that will be invoked when the target from a JSON message is received.
    /// </summary>
    /// <typeparam name="T">The JSON payload type.</typeparam>
    /// <param name="target">The target content to filter which messages to handle.</param>
    /// <param name="handler">The delegate to invoke when content of the message matches handlers type.</param>
    public void AddEventHandler<T>(string target, Func<T, Task> handler)
    {
        _hubConnection.On(target, handler);
    }

    /// <summary>
    /// Removes all event handlers registered for the specified target.
    /// </summary>
    /// <param name="target">The target whose handlers are removed.</param>
    public void RemoveEventHandlers(string target)
    {
        _hubConnection.Remove(target);
    }

    /// <summary>
    /// Registers a handler that will be invoked when the hub successfully reconnects to the server.
    /// </summary>
    /// <param name="handler">The handler to invoke.</param>
    public void AddReconnectedHandler(Func<string, Task> handler)
    {
        _hubConnection.Reconnected += handler;
    }

    /// <summary>
    /// Removes the specified reconnected handler.
    /// </summary>
    /// <param name="handler">The handler to remove from the event.</param>
    public void RemoveReconnectedHandler(Func<string, Task> handler)
    {
        _hubConnection.Reconnected -= handler;
    }

    /// <summary>
    /// Registers a handler that will be invoked when the hub connection is closed.
    /// </summary>
    /// <param name="handler">The handler to invoke.</param>
    public void AddDisconnectedHandler(Func<Exception?, Task> handler)
    {
        _hubConnection.Closed += handler;
    }

    /// <summary>
    /// Removes the specified close handler.
    /// </summary>
    /// <param name="handler">The handler to remove from the event.</param>
    public void RemoveDisconnectedHandler(Func<Exception?, Task> handler)
    {
        _hubConnection.Closed -= handler;
    }

    /// <summary>
    /// Adds the connection to the specified group.
    /// If the hub has been started, a connection id is available, and the group is added to the collection of joined groups to be restored after hub reconnects.
    /// If the hub hasn't been started, the collection of joined groups is updated and the actual group joining operation is done in the <see cref="StartAsync"/> method.
    /// </summary>
    /// <param name="groupName">The name of the group to join.</param>
    public async Task JoinGroupAsync(string groupName)
    {
        // The group is always recorded, even when not connected, so StartAsync or a reconnect will
        // join it later.
        _joinedGroups.Add(groupName);
        if (ConnectionState == HubConnectionState.Connected)
        {
            await _signalRServerlessApiClient.AddConnectionToGroup(ConnectionId, groupName);
        }
    }

    /// <summary>
    /// Removes the connection from the specified group.
    /// </summary>
    /// <param name="groupName">The name of the group to leave.</param>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
    public Task LeaveGroupAsync(string groupName)
    {
        // The group is removed from the set first, but ConnectionId throws when not connected, so
        // leaving while disconnected still throws.
        _joinedGroups.Remove(groupName);
        return _signalRServerlessApiClient.RemoveConnectionFromGroup(ConnectionId, groupName);
    }

    /// <summary>
    /// Invokes a method on all the connected SignalR Serverless hub clients.
    /// </summary>
    /// <typeparam name="T">The type of the payload content.</typeparam>
    /// <param name="target">The name of the configured SignalR Serverless hub event.</param>
    /// <param name="message">The content to be sent to the connections.</param>
    public Task BroadcastMessageAsync<T>(string target, T message)
    {
        return _signalRServerlessApiClient.Broadcast(target, message);
    }

    /// <summary>
    /// Invokes a method on the members of a group using its publicly known name.
    /// </summary>
    /// <typeparam name="T">The type of the payload content.</typeparam>
    /// <param name="groupName">The name of the group to send the message to.</param>
    /// <param name="target">The name of the configured SignalR Serverless hub event.</param>
    /// <param name="message">The content to be sent to the group connections.</param>
    public Task GroupMessageAsync<T>(string groupName, string target, T message)
    {
        return _signalRServerlessApiClient.Group(groupName, target, message);
    }

    /// <summary>
    /// Invokes a method on the connection.
    /// </summary>
    /// <typeparam name="T">The type of the payload content.</typeparam>
    /// <param name="connectionId">The connection id to send the message to</param>
    /// <param name="target">The name of the configured SignalR Serverless hub event.</param>
    /// <param name="message">The content to be sent to the specific connection.</param>
    public Task ConnectionMessageAsync<T>(string connectionId, string target, T message)
    {
        return _signalRServerlessApiClient.Connection(connectionId, target, message);
    }

    /// <summary>
    /// Starts the hub connection if in a disconnected state and then adds any previously joined groups.
    /// </summary>
    public async Task StartAsync()
    {
        // Groups can be joined only once a connection id exists, so this must run after the
        // connection has started.
        await _hubConnection.StartAsync();
        await ReJoinGroupsAsync();
    }

    /// <summary>
    /// Stops the hub connection if in a connected or connecting state.
    /// </summary>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
    public Task StopAsync()
    {
        return _hubConnection.StopAsync();
    }

    /// <summary>
    /// Stops and then asynchronously disposes the hub connection.
    /// </summary>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
    public async ValueTask DisposeAsync()
    {
        await StopAsync();
        await _hubConnection.DisposeAsync();
    }

    private Task Reconnected(string? arg) => ReJoinGroupsAsync();

    /// <summary>
    /// Groups are joined one at a time; if one fails, the rest are skipped for this round.
    /// </summary>
    private async Task ReJoinGroupsAsync()
    {
        foreach (var groupName in _joinedGroups)
        {
            await _signalRServerlessApiClient.AddConnectionToGroup(ConnectionId, groupName);
        }
    }
}
