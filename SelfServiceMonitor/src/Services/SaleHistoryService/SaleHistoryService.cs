/*
 * Fetches sales history for one store and POS from the backend API, returning null rather than
 * throwing. The app state's offline flag is read first, so while offline no request is made and
 * null comes back. The token is not passed to the client and is checked only after the call
 * completes. Cancellation is swallowed silently, HTTP failures are logged with the response body,
 * and other exceptions are logged with the store and POS numbers.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Http.Client.Rest;
using Microsoft.Extensions.Logging;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitorBackend.Client.SalesHistoryApi;
using SelfServiceMonitorBackend.Contracts.SalesHistoryApi;

namespace SelfServiceMonitor.Services.SaleHistoryService
{
    public class SaleHistoryService : ISaleHistoryService
    {
        private readonly ISalesHistoryApiClient _salesHistoryApiClient;
        private readonly IAppState _appState;
        private readonly ILogger<SaleHistoryService> _logger;

        public SaleHistoryService(
            ISalesHistoryApiClient salesHistoryApiClient,
            IAppState appState,
            ILoggerFactory loggerFactory)
        {
            _salesHistoryApiClient = salesHistoryApiClient;
            _appState = appState;
            _logger = loggerFactory.CreateLogger<SaleHistoryService>();
        }

        public async Task<SaleHistory> GetCashRegisterHistory(
                int storeNumber,
                int posNumber,
            CancellationToken cancellationToken = default)
        {
            try
            {
                if (!_appState.IsOffline.Get())
                {
                    var result = await _salesHistoryApiClient.GetSalesHistoryForCacheRegister(
                            storeNumber,
                            posNumber);
                    // A cancellation raised during the request discards the fetched result, and
                    // the catch below turns it into a null return.
                    cancellationToken.ThrowIfCancellationRequested();

                    return result;
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (HttpOperationException e)
            {
                _logger.LogError(e,
                    "Failed to get sales history for store {StoreNumber}, POS {PosNumber}. Response: {ResponseContent}",
                    storeNumber,
                    posNumber,
                    e.ResponseContent);
            }
            catch (Exception e)
            {
                _logger.LogError(e,
                    "Failed to get sales history for store {StoreNumber}, POS {PosNumber}",
                    storeNumber,
                    posNumber);
            }

            // Reached when offline or after any caught exception, so callers get null in both
            // cases.
            return null!;
        }
    }
}
