/*
 * Client URL, bearer token and remaining minutes returned by a hub connection lookup.
 */
namespace SurveillanceService.Client.Security;

public class ConnectionDetails
{
    public int ExpirationInMinutes { get; set; }
    public string Endpoint { get; internal set; } = string.Empty;
    public string AccessToken { get; internal set; } = string.Empty;
}
