/*
 * Implements IPosApiService by keeping the injected loading indicator service and a placeholder
 * image file name as fields; the class declares nothing beyond its constructor.
 */
using FFImageLoading;
using FFImageLoading.Config;
using Mobile.Xamarin.Interfaces;

namespace SelfServiceMonitor.Services.PosApiService
{
    public class PosApiService : IPosApiService
    {
        private readonly ILoadingIndicatorService _loadingIndicatorService;
        private const string Placeholder = "placeholder.png";

        public PosApiService(ILoadingIndicatorService loadingIndicatorService)
        {
            _loadingIndicatorService = loadingIndicatorService;
        }
    }
}
