using SurveillanceService.Contract.SignalR;
using System.Threading.Tasks;

namespace SurveillanceService.Client.Security
{
    /// <summary>
    /// Interface for a SignalR Access Token/Key/Url Client
    /// </summary>
    public interface ISignalRAccessClient
    {
        /// <summary>
        /// Gets the hub access info (access token and url)
        /// </summary>
        /// <param name="hubName">The hub name</param>
        /// <returns>The access token and url</returns>
        Task<HubInformationResponse> GetHubInformation(string hubName);

        /// <summary>
        /// Obtains the signalR hub client access token
        /// </summary>
        /// <param name="hubName">The hub name</param>
        /// <returns>The access token</returns>
        Task<HubAccessTokenResponse> GetHubAccessToken(string hubName);

        /// <summary>
        /// Obtains the signalR api access token for a specific path
        /// </summary>
        /// <param name="urlPath">The url path value</param>
        /// <returns>The access info</returns>
        Task<ApiAccessTokenResponse> GetApiAccessToken(string urlPath);
    }
}
