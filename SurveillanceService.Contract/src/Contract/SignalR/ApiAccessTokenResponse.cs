/*
 * Response that holds a bearer token for API calls, marked Required.
 */
using System.ComponentModel.DataAnnotations;

namespace SurveillanceService.Contract.SignalR
{
    public class ApiAccessTokenResponse
    {
        [Required]
        public string BearerToken { get; set; }
    }
}
