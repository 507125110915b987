/*
 * Implements IHttpClientHandlerFactory on Android with Xamarin's handler, which runs requests
 * through Android's native HTTP stack.
 */
using System.Net.Http;
using SelfServiceMonitor.Infrastructure;
using Xamarin.Android.Net;

namespace SelfServiceMonitor.Droid.Infrastructure
{
    class AndroidHttpClientHandlerFactory : IHttpClientHandlerFactory
    {
        /// <summary>
        /// Each call builds a new handler, so callers never share one instance.
        /// </summary>
        public HttpClientHandler GetHttpClientHandler() => new AndroidClientHandler();
    }
}
