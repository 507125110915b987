using System;

namespace ChainWeb.Shell.Contracts.Application
{
    /// <summary>
    /// Contract class for requests for ChainWebApi
    /// </summary>
    public class ChainWebApiSettings
    {
        /// <summary>
        /// Url base string for request from ChainWebApi
        /// </summary>
        public Uri BaseAddress { get; set; }

        /// <summary>
        /// The ResourceId of the ChainWebApi. Used when requesting an access token.
        /// Will be null for web based applications.
        /// </summary>
        public string ResourceId { get; set; }

        /// <summary>
        /// Dev mode or not
        /// </summary>
        public bool IsDevelopment => BaseAddress.Scheme == "dev";

        /// <summary>
        /// Running on localhost or not. This is used to determine the behaviour of
        /// the ChainWebApplication. If it is running on localhost, the app is enhanced with a
        /// few Manifest editing capabilities that makes it isolated and dependent on itself.
        /// </summary>
        public bool IsRunningOnLocalhost
            => BaseAddress.Host.Equals("localhost", StringComparison.InvariantCultureIgnoreCase);
    }
}
