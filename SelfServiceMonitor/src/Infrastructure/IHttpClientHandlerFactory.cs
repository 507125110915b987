using System.Net.Http;

namespace SelfServiceMonitor.Infrastructure
{
    /// <summary>
    /// Lets shared code obtain a handler built for the current device's platform.
    /// </summary>
    public interface IHttpClientHandlerFactory
    {
        /// <summary>
        /// Gets proper HttpClientHandler for the current platform
        /// </summary>
        HttpClientHandler GetHttpClientHandler();
    }
}
