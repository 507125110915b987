/*
 * Fetches the backend configuration over HTTP and reads the JSON response into a
 * Contracts.Configuration object.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace SelfServiceMonitorBackend.Client.ConfigurationApi
{
    public class Configuration : IConfiguration
    {
        private readonly TALMEVIO.Http.Client.Rest.RestClient _client;
        public Configuration(
            HttpClient httpClient)
        {
            // The RestClient is built once around the given HttpClient, with the
            // api/Configuration/ prefix that each call's path goes under.
            this._client = new TALMEVIO.Http.Client.Rest.RestClient(httpClient, "api/Configuration/");
        }
        public async Task<SelfServiceMonitorBackend.Contracts.Configuration> GetConfiguration()
        {
            return await this._client.GetAsJsonAsync<SelfServiceMonitorBackend.Contracts.Configuration>("GetConfiguration");
        }
    }
}
