using System.Threading.Tasks;

namespace SurveillanceService.Client
{
    /// <summary>
    /// None SignalR hub client interface to connect and send message to SignalR hub.
    /// </summary>
    public interface ISignalRServerlessApiClient
    {
        /// <summary>
        /// Add a connection to a group
        /// </summary>
        /// <param name="connectionId">The connection Id</param>
        /// <param name="groupName">The group name</param>
        /// <returns>Task complete</returns>
        Task AddConnectionToGroup(string connectionId, string groupName);

        /// <summary>
        /// Remove a connection from the specified group
        /// </summary>
        /// <param name="connectionId">The connection Id</param>
        /// <param name="groupName">The group name</param>
        /// <returns>Task complete</returns>
        Task RemoveConnectionFromGroup(string connectionId, string groupName);

        /// <summary>
        /// Send message to broadcast to all
        /// </summary>
        /// <param name="target">The message type</param>
        /// <param name="message">The message to send</param>
        /// <returns>Task complete</returns>
        Task Broadcast<T>(string target, T message);

        /// <summary>
        /// Broadcast a message to a specific group through Azure SignalR Service
        /// </summary>
        /// <param name="groupName">The group name</param>
        /// <param name="target">The message method</param>
        /// <param name="message">The message</param>
        /// <returns>Task complete</returns>
        Task Group<T>(string groupName, string target, T message);

        /// <summary>
        /// Send a message to a specific connection
        /// </summary>
        /// <param name="connectionId">The desired connection id</param>
        /// <param name="target">The message type</param>
        /// <param name="message">The message</param>
        /// <returns>Task complete</returns>
        Task Connection<T>(string connectionId, string target, T message);
    }
}
