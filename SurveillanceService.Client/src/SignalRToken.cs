using System.IdentityModel.Tokens.Jwt;

namespace SurveillanceService.Client
{
    /// <summary>
    /// Signal R Token Data for claims and validation
    /// </summary>
    public static class SignalRToken
    {
        /// <summary>
        /// Token Expiration in minutes
        /// </summary>
        public const int ExpirationInMinutes = 60;

        /// <summary>
        /// The threshold at which a signalR token is considered expired and should be refresh
        /// </summary>
        public const int ExpirationThresholdInMinutes = 5;

        /// <summary>
        ///  The Claim Type Tenant Id
        /// </summary>
        public const string ClaimTypeTenantId = "lrstid";
    }
}
