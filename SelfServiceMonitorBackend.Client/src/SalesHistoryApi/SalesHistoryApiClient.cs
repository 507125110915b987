/*
 * Fetches one register's sales history by store and POS number. The body is deserialized with the
 * shared client JSON options.
 */
using TALMEVIO.Http.Client.Rest;
using SelfServiceMonitorBackend.Contracts.SalesHistoryApi;

namespace SelfServiceMonitorBackend.Client.SalesHistoryApi;

public class SalesHistoryApiClient : ISalesHistoryApiClient
{
    private readonly RestClient _client;

    public SalesHistoryApiClient(HttpClient httpClient)
    {
        _client = new RestClient(httpClient, "api/SalesHistory/");
    }

    public async Task<SaleHistory?> GetSalesHistoryForCacheRegister(int storeNumber, int posNumber)
    {
        using var responseMessage = await _client.Get($"GetSalesHistoryForCacheRegister/{storeNumber}/{posNumber}");
        
        var json = await responseMessage.Content.ReadAsStringAsync();
        // An empty body is reported as null rather than as an empty SaleHistory, so callers must
        // check for it.
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }

        return System.Text.Json.JsonSerializer.Deserialize<SaleHistory>(
            json,
            JsonSerializerHelpers.Options);
    }
}
