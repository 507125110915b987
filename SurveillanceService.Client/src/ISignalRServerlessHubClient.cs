using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Threading.Tasks;

namespace SurveillanceService.Client
{
    /// <summary>
    /// SignalR hub client interface to connect and send message to SignalR hub.
    /// </summary>
    public interface ISignalRServerlessHubClient
    {
        /// <summary>
        /// Obtain the SignalR connection id.
        /// </summary>
        string ConnectionId { get; }

        /// <summary>
        /// Obtains the SignalR connection state.
        /// </summary>
        HubConnectionState ConnectionState { get; }

        /// <summary>
        /// Add event handles for the given target event.
        /// </summary>
        /// <param name="target">The event to trigger the callback for</param>
        /// <param name="handler">Callback when event triggers</param>
        void AddEventHandler<T>(string target, Func<T, Task> handler);

        /// <summary>
        /// Remove the event handlers for a given event target.
        /// </summary>
        /// <param name="target">The event to remove</param>
        void RemoveEventHandlers(string target);

        /// <summary>
        /// Initializes a SignalR client connection.
        /// </summary>
        /// <returns>No data, task complete</returns>
        Task StartAsync();

        /// <summary>
        /// Stop the signalR client connection.
        /// </summary>
        /// <returns>No data, task complete</returns>
        Task StopAsync();
        
        /// <summary>
        /// Dispose the signalR client and free the resources.
        /// </summary>
        /// <returns>Task complete</returns>
        ValueTask DisposeAsync();

        /// <summary>
        /// Add connection to a group
        /// </summary>
        /// <param name="groupName">The group name</param>
        /// <returns>Task complete</returns>
        Task JoinGroupAsync(string groupName);

        /// <summary>
        /// Remove connection from a group
        /// </summary>
        /// <param name="groupName">Group name</param>
        /// <returns>Task Complete</returns>
        Task LeaveGroupAsync(string groupName);

        /// <summary>
        /// Broadcast a message to all clients.
        /// </summary>
        /// <param name="target">The message method</param>
        /// <param name="message">The message</param>
        /// <returns>Task complete</returns>
        Task BroadcastMessageAsync<T>(string target, T message);

        /// <summary>
        /// Broadcast a message to a group 
        /// </summary>
        /// <param name="groupName">The group name</param>
        /// <param name="target">The message method</param>
        /// <param name="message">The message</param>
        /// <returns>Task complete</returns>
        Task GroupMessageAsync<T>(string groupName, string target, T message);

        /// <summary>
        /// Send a message to a specific connection
        /// </summary>
        /// <param name="connectionId">The desired connection id</param>
        /// <param name="target">The message method</param>
        /// <param name="message">The message</param>
        /// <returns>Task complete</returns>
        Task ConnectionMessageAsync<T>(string connectionId, string target, T message);

        /// <summary>
        /// Add the event handler for when a SignalR successfully reconnects.
        /// </summary>
        /// <param name="handler">Callback when event fires</param>
        void AddReconnectedHandler(Func<string, Task> handler);

        /// <summary>
        /// Remove an event handler for when a SignalR successfully reconnects
        /// </summary>
        /// <param name="handler">Callback to remove</param>
        void RemoveReconnectedHandler(Func<string, Task> handler);

        /// <summary>
        /// Add an event handler for when the SignalR client has successfully disconnected.
        /// </summary>
        /// <param name="handler">Callback when the event fires</param>
        void AddDisconnectedHandler(Func<Exception, Task> handler);

        /// <summary>
        /// Remove and event handler for when the SignalR client has been disconnected.
        /// </summary>
        /// <param name="handler">Callback to remove</param>
        void RemoveDisconnectedHandler(Func<Exception, Task> handler);
    }
}
