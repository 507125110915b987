using System;
using System.Threading;
using System.Threading.Tasks;

namespace SurveillanceService.Client.Security
{
    /// <summary>
    /// Interface for a SignalR endpoint data provider.
    /// </summary>
    public interface ISignalREndpointProvider
    {
        /// <summary>
        /// The current environment name. The value is the name of the key name for the signalr connection string stored by the API.
        /// </summary>
        string Endpoint { get; }

        /// <summary>
        /// Obtains an access token for the desired slug.
        /// </summary>
        /// <param name="url">The slug associated url (lowercase, dash hyphoned, no leading slash, and no trailing slash)</param>
        /// <returns>The access token</returns>
        Task<string> GetApiAccessToken(string url);

        /// <summary>
        /// The SignalR API uris for this provider. It takes no hub name, so the same value serves
        /// every hub, unlike the per-hub lookups below.
        /// </summary>
        SignalRApiUris ApiUri { get; }

        /// <summary>
        /// Obtains the SignalR client url
        /// </summary>
        /// <param name="hubName">The hub name</param>
        /// <returns>The signalR client url</returns>
        [Obsolete("This method is obsolete and will be removed in next major version of the package. Use GetConnectionDetails method instead.")]
        Task<string> GetSignalRHubClientUrl(string hubName);

        /// <summary>
        /// Obtains the hub access token for the hub name.
        /// </summary>
        /// <param name="hubName">The hub name</param>
        /// <returns>The access token</returns>
        [Obsolete("This method is obsolete and will be removed in next major version of the package. Use GetConnectionDetails method instead.")]
        Task<string> GetHubAccessToken(string hubName);

        /// <summary>
        /// Get all connection details. 
        /// </summary>
        /// <param name="hubName">The hub name</param>
        /// <param name="token">The cancellation token</param>
        /// <returns>Connection Details</returns>
        Task<ConnectionDetails> GetConnectionDetails(string hubName, CancellationToken token = default(CancellationToken));
    }
}
