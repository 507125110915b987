/*
 * Abstraction returning a platform-specific HttpMessageHandler through
 * GetNativeHttpMessageHandler.
 */
using System.Net.Http;

namespace SelfServiceMonitor.Infrastructure
{
    public interface IHttpMessageHandlerFactory
    {
        HttpMessageHandler GetNativeHttpMessageHandler();
    }
}
