using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace SurveillanceService.Client
{
    /// <summary>
    /// Interface based factory to create a new signalR hub client
    /// </summary>
    public interface ISignalRServerlessHubClientFactory
    {
        /// <summary>
        /// Creates a SignalR hub client for the desired hub namespace.
        /// </summary>
        /// <param name="surveillanceApiHttpClient">An instane of the client owners http client for use to talk to the Surveillance Service.</param>
        /// <param name="hubName">The hub namespace</param>
        /// <returns>A task with a SignalR Serverless client.</returns>
        [Obsolete("Use the CreateAsync method with HttpClient for SignalR instead")]
        Task<SignalRServerlessHubClient> CreateAsync(HttpClient surveillanceApiHttpClient, string hubName);

        /// <summary>
        /// Creates a SignalR hub client for the desired hub namespace.
        /// </summary>
        /// <param name="surveillanceApiHttpClient">An instance of the client owners http client for use to talk to the Surveillance Service.</param>
        /// <param name="hubName">The hub namespace</param>
        /// <param name="signalRServerlessHttpClient">An instance of ther client owners http client for use to talk to the Azure SignalR Serverless endpoints.</param>
        /// <returns>A task with a SignalR Serverless client.</returns>
        Task<SignalRServerlessHubClient> CreateAsync(HttpClient surveillanceApiHttpClient, string hubName, HttpClient signalRServerlessHttpClient);
    }
}
