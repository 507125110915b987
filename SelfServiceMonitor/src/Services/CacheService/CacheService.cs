using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitorBackend.Client.CachedControlsApi;
using SelfServiceMonitorBackend.Contracts;

namespace SelfServiceMonitor.Services.CacheService
{
    /// <summary>
    /// Reads the backend's cache for the current store: the registers, and the requests of each
    /// lane that are still open or already answered. A failed read gives null (logged), so the grid
    /// keeps what it shows.
    /// </summary>
    public class CacheService : ICacheService
    {
        private readonly ICachedControlsApiClient _cachedControlsApiClient;
        private readonly IAppState _appState;
        private readonly ILogger<CacheService> _logger;

        public CacheService(ICachedControlsApiClient cachedControlsApiClient, IAppState appState, ILoggerFactory loggerFactory)
        {
            _cachedControlsApiClient = cachedControlsApiClient;
            _appState = appState;
            _logger = loggerFactory.CreateLogger<CacheService>();
        }

        public Task<IEnumerable<CacheEntryForCashRegister>> GetRegistersFromCache()
            => Read(store => _cachedControlsApiClient.GetRegisters(store));

        public Task<IEnumerable<CacheEntryForPosUnit>> GetCachedControls()
            => Read(store => _cachedControlsApiClient.GetControls(store));

        private async Task<IEnumerable<T>> Read<T>(Func<int, Task<IEnumerable<T>>> read)
        {
            var store = _appState.CurrentStore.Get()?.StoreNo;
            if (store == null)
            {
                return null;
            }

            try
            {
                return await read(store.Value);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "The cache of store {Store} could not be read", store);
                return null;
            }
        }
    }
}
