/*
 * Holds header name constants for correlation id, caller, listener and host name, plus a namespace
 * URI string.
 */
using System.Net.Http;

namespace TALMEVIO.AppBlocks
{
    /// <summary>
    /// Our header name constants.
    /// </summary>
    public static class NetworkingHeaders
    {

        public const string Namespace = "http://www.vendor.example/networking-headers";
        /// <summary>
        /// These are const fields, so their values are compiled into each referencing assembly;
        /// changing one requires rebuilding those callers.
        /// </summary>
        public const string CorrelationId = "Correlation-Id";
        public const string CallerName = "Caller-Name";
        public const string ListenerName = "Listener-Name";
        public const string HostName = "Hostname";

    }
}
