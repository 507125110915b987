/*
 * Reads cached per-store data over HTTP and deserializes the JSON body with the shared camel-case,
 * string-enum options. GetControls returns an empty sequence when no response or an empty body
 * comes back, while GetRegisters returns null for an empty body. CacheEntryForPosUnit holds one
 * POS unit's active and inactive surveillance requests.
 */
using TALMEVIO.Http.Client.Rest;
using SelfServiceMonitorBackend.Contracts;

namespace SelfServiceMonitorBackend.Client.CachedControlsApi;

public class CachedControlsApiClient : ICachedControlsApiClient
{
    private readonly RestClient _client;

    public CachedControlsApiClient(HttpClient httpClient)
    {
        _client = new RestClient(httpClient, "api/CachedControls/");
    }

    public async Task<IEnumerable<CacheEntryForPosUnit>> GetControls(int storeNumber)
    {
        using var responseMessage = await _client.Get($"GetControls/{storeNumber}");
        
        // An absent response is treated as "no controls", so callers can enumerate the result
        // without checking for null.
        if (responseMessage == null)
        {
            return Enumerable.Empty<CacheEntryForPosUnit>();
        }

        var json = await responseMessage.Content?.ReadAsStringAsync();
        if (string.IsNullOrEmpty(json))
        {
            return Enumerable.Empty<CacheEntryForPosUnit>();
        }

        return System.Text.Json.JsonSerializer.Deserialize<IEnumerable<CacheEntryForPosUnit>>(
            json, 
            JsonSerializerHelpers.Options);
    }

    public async Task<IEnumerable<CacheEntryForCashRegister>?> GetRegisters(int storeNumber)
    {
        using var responseMessage = await _client.Get($"GetRegisters/{storeNumber}");
        
        var json = await responseMessage.Content.ReadAsStringAsync();
        // An empty body means no register data and is reported as null, unlike GetControls, which
        // returns an empty sequence.
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }

        return System.Text.Json.JsonSerializer.Deserialize<IEnumerable<CacheEntryForCashRegister>>(
            json,
            JsonSerializerHelpers.Options);
    }
}

/// <summary>
/// One GetControls entry, which splits a POS unit's surveillance requests into active and inactive
/// lists.
/// </summary>
public class CacheEntryForPosUnit
{
    public int PosUnitNumber { get; set; }
    public IList<SurveillanceService.Contract.Surveillance.SurveillanceRequest> Requests { get; set; }
    public IList<SurveillanceService.Contract.Surveillance.SurveillanceRequest> RequestsInactive { get; set; }
}
