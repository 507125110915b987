/*
 * Wraps a caller-supplied HttpClient in a RestClient created with the path prefix api/PosApi/.
 */
using TALMEVIO.Http.Client.Rest;
using SurveillanceService.Contracts.PosApi;

namespace SelfServiceMonitorBackend.Client.PosApi
{
    public class PosApiClient : IPosApiClient, IItemSaleApi<Cart>
    {
        /// <summary>
        /// Set only in the constructor and never reassigned, so every instance keeps one
        /// RestClient.
        /// </summary>
        private readonly RestClient _client;
        
        public PosApiClient(System.Net.Http.HttpClient httpClient)
        {
            _client = new RestClient(httpClient, "api/PosApi/");
        }
    }
}
