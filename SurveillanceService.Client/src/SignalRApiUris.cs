/*
 * Builds REST URIs for a hub under a fixed /api/v1/hubs/ path: for a connection, a user, a group,
 * the whole hub, or a connection inside a group.
 */
namespace SurveillanceService.Client;

public class SignalRApiUris
{
    private readonly Uri _baseUri;

    public SignalRApiUris(string endpoint)
    {
        _baseUri = new Uri(new Uri(endpoint), "/api/v1/hubs/");
    }

    public Uri Connection(string hubName, string connectionId)
    {
        return new Uri(_baseUri, $"{hubName}/connections/{connectionId}");
    }

    public Uri User(string hubName, string userId)
    {
        return new Uri(_baseUri, $"{hubName}/users/{userId}");
    }

    public Uri Group(string hubName, string groupName)
    {
        return new Uri(_baseUri, $"{hubName}/groups/{groupName}");
    }

    public Uri Broadcast(string hubName)
    {
        return new Uri(_baseUri, $"{hubName}");
    }

    public Uri ConnectionInGroup(string hubName, string connectionId, string groupName)
    {
        return new Uri(_baseUri, $"{hubName}/groups/{groupName}/connections/{connectionId}");
    }
}
