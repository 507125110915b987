/*
 * Caches one access token for a single URL, fetched through the endpoint provider. GetToken
 * returns the stored token until its computed expiry passes, then fetches again. That expiry is
 * the JWT's own expiry moved earlier by SignalRToken.ExpirationThresholdInMinutes, so the token is
 * replaced before it lapses. The internal constructor takes an injectable clock.
 */
using System.IdentityModel.Tokens.Jwt;
using Microsoft.Extensions.Logging;

namespace SurveillanceService.Client.Security;

public class CachedAccessTokenProvider
{
    private readonly string _url;
    private readonly ISignalREndpointProvider _endpointProvider;
    private readonly Func<DateTimeOffset> _utcNow;
    private readonly ILogger? _logger;

    private string? _token;
    private DateTimeOffset _expiration;

    public CachedAccessTokenProvider(string url, ISignalREndpointProvider endpointProvider) : this(url, endpointProvider, () => DateTimeOffset.UtcNow, null)
    {
        _url = url;
        _endpointProvider = endpointProvider;
    }
    
    public CachedAccessTokenProvider(string url, ISignalREndpointProvider endpointProvider, ILogger? logger = null) : this(url, endpointProvider, () => DateTimeOffset.UtcNow, logger)
    {
        _url = url;
        _endpointProvider = endpointProvider;
    }

    internal CachedAccessTokenProvider(string url, ISignalREndpointProvider endpointProvider, Func<DateTimeOffset> utcNow, ILogger? logger = null)
    {
        _url = url;
        _endpointProvider = endpointProvider;
        _utcNow = utcNow;
        _logger = logger;
    }

    public async Task<string> GetToken()
    {
        // A null token covers the first call. There is no lock, so concurrent callers after expiry
        // may each fetch.
        if (_token == null || _expiration < _utcNow.Invoke())
        {
            (_token, _expiration) = await GetTokenFromSource();
        }

        return _token;
    }

    private async Task<(string, DateTimeOffset)> GetTokenFromSource()
    {
        _logger?.LogDebug("Getting token from source for {Url}", _url);

        var accessToken = await _endpointProvider.GetApiAccessToken(_url);

        if (string.IsNullOrWhiteSpace(accessToken))
        {
            throw new InvalidOperationException("Unable to get valid token from source.");
        }

        // The JWT is only decoded here to read ValidTo, not validated; a string that is not a JWT
        // throws.
        var token = new JwtSecurityToken(accessToken);

        // ValidTo is always UTC so we don't have to convert or anything
        var expiresAt = new DateTimeOffset(token.ValidTo.AddMinutes(-SignalRToken.ExpirationThresholdInMinutes));
        return (accessToken, expiresAt);
    }
}
