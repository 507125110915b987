/*
 * Gives a client a bearer token, a hub endpoint, a client URL and the token lifetime in minutes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SurveillanceService.Contract.SignalR
{
    public class HubAccessTokenResponse
    {
        [Required]
        public string BearerToken { get; set; }

        [Required]
        public string Endpoint { get; set; } = string.Empty;

        /// <summary>
        /// null! only silences nullable warnings; ClientUrl stays null until it is set.
        /// </summary>
        [Required]
        public Uri ClientUrl { get; set; } = null!;

        [Required]
        public int ExpirationInMinutes { get; set; }
    }
}
