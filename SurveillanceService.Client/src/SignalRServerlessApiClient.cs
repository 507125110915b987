/*
 * Sends SignalR REST requests for one hub: messages to the whole hub, a group or a connection, and
 * adding or removing a connection in a group. Each call builds its URI from the endpoint
 * provider's ApiUri and gets a bearer token from a per-URL CachedAccessTokenProvider. It then
 * sends through the shared HttpClient via SendRequest, which logs the request body when sending
 * fails. Group membership calls retry on HTTP 429 and expect 200 OK; message calls are sent once
 * and expect 202 Accepted. Any other status throws HttpRequestException.
 */
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Polly;
using Polly.Retry;
using System.Collections.Concurrent;
using System.Text.Json;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using SurveillanceService.Contract.SignalR;
using SurveillanceService.Client.Security;

namespace SurveillanceService.Client;


public class SignalRServerlessApiClient : ISignalRServerlessApiClient
{
    /// <summary>
    /// Retries a request up to 3 times, one second apart, so there are at most four attempts. Once
    /// retries run out, the last 429 response is returned as the result.
    /// </summary>
    private readonly AsyncRetryPolicy<HttpResponseMessage> _retryPolicy;
    private readonly ISignalREndpointProvider _endpointProvider;
    private readonly string _hubName;
    private readonly HttpClient _httpClient;
    private readonly ILogger _logger;

    // This class is called multiple times and the value of the properties does not change.
    // Therefore, typically the dictionary should contain only one value
    // and the CachedAccessTokenProvider will be also reused.
    private readonly ConcurrentDictionary<string, CachedAccessTokenProvider> _urlSpecificAccessTokens
        = new(StringComparer.OrdinalIgnoreCase);

    [Obsolete("Use the constructor with HttpClient parameter")]
    public SignalRServerlessApiClient(ISignalREndpointProvider endpointProvider, string hubName)
        : this(endpointProvider, hubName, new HttpClient(), NullLogger.Instance)
    { }

    [Obsolete("Use the constructor with HttpClient parameter")]
    public SignalRServerlessApiClient(ISignalREndpointProvider endpointProvider, string hubName, ILogger logger)
        : this(endpointProvider, hubName, new HttpClient(), logger)
    { }

    public SignalRServerlessApiClient(ISignalREndpointProvider endpointProvider, string hubName, HttpClient httpClient)
        : this(endpointProvider, hubName, httpClient, NullLogger.Instance)
    { }

    public SignalRServerlessApiClient(ISignalREndpointProvider endpointProvider, string hubName, HttpClient httpClient, ILogger logger)
    {
        _endpointProvider = endpointProvider;
        _hubName = hubName;
        _httpClient = httpClient;

        _retryPolicy = Policy
            .HandleResult<HttpResponseMessage>(r => r.StatusCode == (System.Net.HttpStatusCode)429) // Retry only on Too Many Requests
            .WaitAndRetryAsync(
                retryCount: 3,
                sleepDurationProvider: _ => TimeSpan.FromSeconds(1));
        _logger = logger;
    }

    /// <summary>
    /// Adds a client connection to a named group.
    /// </summary>
    /// <param name="connectionId">The client connection Id. Is provided to the client with the 'connected' event when establishing the HubConnection.</param>
    /// <param name="groupName">The name of the group.</param>
    /// <returns>A <see cref="Task"/> that represents the asynchronous operation.</returns>
    public Task AddConnectionToGroup(string connectionId, string groupName)
    {
        // Null arguments are rejected up front, before any token is fetched or URI is built.
        if (connectionId == null)
        {
            throw new ArgumentNullException(nameof(connectionId));
        }
        if (groupName == null)
        {
            throw new ArgumentNullException(nameof(groupName));
        }
        return ManageGroupMembership(connectionId, groupName, HttpMethod.Put);
    }

    /// <summary>
    /// Removes a client connection from a named group.
    /// </summary>
    /// <param name="connectionId">The client connection Id. Is provided to the client with the 'connected' event when establishing the HubConnection.</param>
    /// <param name="groupName">The name of the group.</param>
    /// <returns>A <see cref="Task"/> that represents the asynchronous operation.</returns>
    public Task RemoveConnectionFromGroup(string connectionId, string groupName)
    {
        if (connectionId == null)
        {
            throw new ArgumentNullException(nameof(connectionId));
        }
        if (groupName == null)
        {
            throw new ArgumentNullException(nameof(groupName));
        }
        return ManageGroupMembership(connectionId, groupName, HttpMethod.Delete);
    }

    private async Task ManageGroupMembership(string connectionId, string groupName, HttpMethod httpMethod)
    {
        // ApiUri throws until the endpoint provider has completed a lookup, so one must have run
        // before this call.
        var uri = _endpointProvider.ApiUri.ConnectionInGroup(_hubName, connectionId, groupName);

        // The token and request are created inside the retried delegate because an
        // HttpRequestMessage cannot be sent twice. Each attempt also reads the cached token again.
        using var response = await _retryPolicy.ExecuteAsync(async () =>
        {
            var accessToken = await GetAccessToken(uri);

            // The request is disposed when the delegate returns, while the response it produced is
            // passed out to the retry policy.
            using var request = CreateHttpRequestMessageWithEmptyJsonContent(httpMethod, uri, accessToken);
            return await SendRequest(request);
        });

        // Only 200 counts as success, so a 429 left after all retries, or any other 2xx status,
        // throws.
        if (response.StatusCode != System.Net.HttpStatusCode.OK)
        {
            throw new HttpRequestException($"Response status code does not indicate success: {response.StatusCode} ({response.ReasonPhrase}).");
        }
    }

    /// <summary>
    /// Sends a message to all clients in the hub.
    /// </summary>
    public Task Broadcast<T>(string target, T message)
    {
        // Only the target is checked; a null message is allowed and is serialized as a null
        // argument.
        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }

        return PublishMessage(_endpointProvider.ApiUri.Broadcast(_hubName), target, message);
    }

    /// <summary>
    /// Sends a message to all clients in the group.
    /// </summary>
    public Task Group<T>(string groupName, string target, T message)
    {
        if (groupName == null)
        {
            throw new ArgumentNullException(nameof(groupName));
        }
        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }

        return PublishMessage(
            _endpointProvider.ApiUri.Group(_hubName, groupName),
            target,
            message);
    }

    /// <summary>
    /// Sends a message to one client using connection id.
    /// </summary>
    public Task Connection<T>(string connectionId, string target, T message)
    {
        if (connectionId == null)
        {
            throw new ArgumentNullException(nameof(connectionId));
        }
        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }

        return PublishMessage(
            _endpointProvider.ApiUri.Connection(_hubName, connectionId),
            target,
            message);
    }

    /// <summary>
    /// No retry policy is applied here, so a 429 throws at once.
    /// </summary>
    private async Task PublishMessage<T>(Uri url, string target, T message)
    {
        var accessToken = await GetAccessToken(url);

        using var request = CreateRequest(url, target, message, accessToken);
        using var response = await SendRequest(request);

        // Only 202 counts as success; even 200 throws.
        if (response.StatusCode != System.Net.HttpStatusCode.Accepted)
        {
            throw new HttpRequestException($"Response status code does not indicate success: {response.StatusCode} ({response.ReasonPhrase}).");
        }
    }

    /// <summary>
    /// ResponseHeadersRead returns as soon as headers arrive, so the caller owns the response and
    /// must dispose it, as the private callers do with using.
    /// </summary>
    public async Task<HttpResponseMessage> SendRequest(HttpRequestMessage request)
    {
        try
        {
            return await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
        }
        catch (Exception ex)
        {
            // Only failures to send are logged, not non-success status codes. The request body is
            // read again for the log, and then the exception is rethrown unchanged.
            if (request.Content != null && _logger is not null)
            {
                _logger.LogError(ex, "Request body {URI} {Content}", request.RequestUri, await request.Content.ReadAsStringAsync());
            }

            throw;
        }
    }

    /// <summary>
    /// Each distinct full URL gets its own token provider and token; for example, messages to two
    /// different groups use two providers. URL keys ignore case.
    /// </summary>
    private Task<string> GetAccessToken(Uri uri)
    {
        string url = uri.ToString();
        // GetOrAdd may run the factory more than once under contention, but only one provider is
        // stored and returned to all callers.
        var tokenProvider = _urlSpecificAccessTokens.GetOrAdd(url, _ => new CachedAccessTokenProvider(url, _endpointProvider, _logger));
        return tokenProvider.GetToken();
    }

    /// <summary>
    /// Group membership calls carry an empty JSON object as their body.
    /// </summary>
    private static HttpRequestMessage CreateHttpRequestMessageWithEmptyJsonContent(HttpMethod httpMethod, Uri uri, string accessToken)
    {
        return new HttpRequestMessage(httpMethod, uri)
        {
            Content = new StringContent("{}", Encoding.UTF8, "application/json"),
            Headers =
            {
                Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken)
            },
        };
    }

    private static HttpRequestMessage CreateRequest<T>(Uri url, string target, T message, string accessToken)
    {
        var builder = new UriBuilder(url);
        var request = new HttpRequestMessage(HttpMethod.Post, builder.Uri);
        request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);
        request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

        // The message becomes the single argument of the target invocation and is serialized with
        // camelCase names and enums as strings.
        var messageEnvelope =
            new SignalRMessageEnvelope(target, new object?[] { message });

        request.Content = new StringContent(
            System.Text.Json.JsonSerializer.Serialize(messageEnvelope, JsonSerialization.DefaultOptions),
            Encoding.UTF8,
            "application/json");

        return request;
    }
}
