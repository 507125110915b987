/*
 * Resolves SignalR hub connection details through an access client and remembers them per hub.
 * GetConnectionDetails serves a cached token while it is unexpired. Otherwise it requests a token,
 * fills in the endpoint and client URL from hub information when the token response has neither,
 * then validates and caches the result. Each successful lookup also records the service endpoint
 * in shared fields, which Endpoint and ApiUri expose; reading those before any lookup throws.
 * GetApiAccessToken forwards to the access client without caching.
 */
using System.Collections.Concurrent;
using SurveillanceService.Contract.SignalR;

namespace SurveillanceService.Client.Security;

public class ApplicationSignalREndpointProvider : ISignalREndpointProvider
{
    private readonly ISignalRAccessClient _signalRAccessClient;
    /// <summary>
    /// Set by the last successful lookup for any hub, so with several hubs it reflects whichever
    /// was resolved most recently.
    /// </summary>
    private string? _endpoint;
    private SignalRApiUris? _apiUris;

    public ApplicationSignalREndpointProvider(ISignalRAccessClient signalRAccessClient)
    {
        _signalRAccessClient = signalRAccessClient;
    }

    public string Endpoint =>
        _endpoint ?? throw new NotSupportedException($"The {nameof(Endpoint)} property must be initialized by calling GetSignalRHubClientUrl()");

    public SignalRApiUris ApiUri =>
        _apiUris ?? throw new NotSupportedException($"The {nameof(ApiUri)} property must be initialized by calling GetSignalRHubClientUrl()");

    [Obsolete("This method is obsolete and will be removed in next major version of the package. Use GetConnectionDetails method instead.")]
    public async Task<string> GetSignalRHubClientUrl(string hubName)
    {
        var hubInformationResponse = await _signalRAccessClient.GetHubInformation(hubName);
        _endpoint = hubInformationResponse?.Endpoint;
        if (_endpoint == null)
        {
            throw new Exception("Hub information endpoint doesn't exist");
        }
        _apiUris = new SignalRApiUris(_endpoint);

        return hubInformationResponse!.ClientUrl!.ToString();
    }

    [Obsolete("This method is obsolete and will be removed in next major version of the package. Use GetConnectionDetails method instead.")]
    public async Task<string> GetHubAccessToken(string hubName)
    {
        var tokenResponse = await _signalRAccessClient.GetHubAccessToken(hubName);

        return tokenResponse.BearerToken;
    }

    internal class CacheItem
    {
        public HubAccessTokenResponse Response { get; set; } = null!;
        public DateTimeOffset Expiration { get; set; }
    }

    /// <summary>
    /// Keyed by hub name with case-sensitive comparison. Two concurrent misses for the same hub
    /// both fetch, and the later write replaces the earlier one.
    /// </summary>
    private readonly ConcurrentDictionary<string, CacheItem> _tokenCache = new(StringComparer.Ordinal);

    public async Task<ConnectionDetails> GetConnectionDetails(string hubName, CancellationToken token = default)
    {
        if (_tokenCache.TryGetValue(hubName, out var item))
        {
            // An expired entry is dropped, and control falls through to a fresh fetch below.
            if (item.Expiration < DateTimeOffset.UtcNow)
            {
                _tokenCache.TryRemove(hubName, out _);
            }
            else
            {
                _endpoint = item.Response.Endpoint;
                _apiUris = new SignalRApiUris(_endpoint!);
                // Remaining minutes are rounded down; for example, 150 seconds left gives 2.
                return new ConnectionDetails
                {
                    Endpoint = item.Response.ClientUrl?.ToString() ?? string.Empty,
                    AccessToken = item.Response.BearerToken,
                    ExpirationInMinutes = (int)Math.Floor((item.Expiration - DateTimeOffset.UtcNow).TotalMinutes)
                };
            }
        }
        var tokenResponse = await _signalRAccessClient.GetHubAccessToken(hubName);
        // Hub information is fetched only when the token response carries neither an endpoint nor
        // a client URL; if just one of them is present, nothing is filled in.
        if (string.IsNullOrEmpty(tokenResponse.Endpoint) && string.IsNullOrEmpty(tokenResponse.ClientUrl?.ToString()))
        {
            var hubInformationResponse = await _signalRAccessClient.GetHubInformation(hubName);
            tokenResponse.Endpoint = hubInformationResponse.Endpoint;
            tokenResponse.ClientUrl = hubInformationResponse.ClientUrl;
        }

        // A zero lifetime is treated as 3 minutes; with zero, the cache entry would expire at the
        // moment it is written.
        if (tokenResponse.ExpirationInMinutes == 0)
        {
            tokenResponse.ExpirationInMinutes = 3;
        }
        var clientUrl = tokenResponse.ClientUrl?.ToString();
        if (string.IsNullOrEmpty(clientUrl))
        {
            throw new Exception($"Could not get hub information for hub {hubName}");
        }
        // The shared endpoint fields are updated before the bearer token check below, so they keep
        // the new values even if that check throws.
        _endpoint = tokenResponse.Endpoint;
        if (_endpoint == null)
        {
            throw new Exception("Hub information endpoint doesn't exist");
        }
        _apiUris = new SignalRApiUris(_endpoint);

        if (string.IsNullOrEmpty(tokenResponse.BearerToken))
        {
            throw new Exception($"Could not get hub access token for hub {hubName}");
        }

        // Only responses that passed every check above reach the cache. The expiry is the current
        // time plus the lifetime, which may have been defaulted.
        _tokenCache[hubName] = new CacheItem
        {
            Response = tokenResponse,
            Expiration = DateTimeOffset.UtcNow.AddMinutes(tokenResponse.ExpirationInMinutes)
        };
        return new ConnectionDetails
        {
            Endpoint = clientUrl!,
            AccessToken = tokenResponse.BearerToken,
            ExpirationInMinutes = tokenResponse.ExpirationInMinutes
        };
    }

    public async Task<string> GetApiAccessToken(string url)
    {
        var tokenResponse = await _signalRAccessClient.GetApiAccessToken(url);

        return tokenResponse.BearerToken;
    }
}
