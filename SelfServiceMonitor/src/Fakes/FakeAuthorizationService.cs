/*
 * Loads the current user's access record from the authorization API, applies its language as the
 * app culture and stores the record in app state. GetUserProfile keeps a loading indicator up for
 * the whole call and returns true on success, so failures reach the caller only as exceptions from
 * the awaited API call.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Mobile.Xamarin.Interfaces;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Services.AuthorizationService;
using SelfServiceMonitorBackend.Client.AuthorizationApi;

namespace SelfServiceMonitor.Fakes
{
    public class FakeAuthorizationService : IAuthorizationService
    {
        private readonly IAuthorizationApiClient _authorizationApiClient;
        private readonly ILoadingIndicatorService _loadingIndicatorService;
        private readonly IDeviceService _deviceService;
        private readonly IAppState _appState;

        public FakeAuthorizationService(
            IAuthorizationApiClient authorizationApiClient,
            ILoadingIndicatorService loadingIndicatorService,
            IDeviceService deviceService,
            IAppState appState)
        {
            _authorizationApiClient = authorizationApiClient;
            _loadingIndicatorService = loadingIndicatorService;
            _deviceService = deviceService;
            _appState = appState;
        }

        public async Task<bool> GetUserProfile(CancellationToken cancellationToken)
        {
            // Disposing the indicator at the end of the using block hides it on the success path
            // and on the exception path alike.
            using (_loadingIndicatorService.CreateLoadingIndicator())
            {
                // The token goes only to Task.Run, so it can stop the work from being scheduled
                // but is not passed to GetUserAccess itself.
                var userAccess = await Task.Run(async () =>
                {
                    return await _authorizationApiClient.GetUserAccess();
                }, cancellationToken);

                if (!string.IsNullOrEmpty(userAccess.Language))
                {
                    var ci = CultureInfo.CreateSpecificCulture(userAccess.Language);

                    // DefaultThreadCurrentUICulture covers threads created later, while
                    // CurrentCulture and CurrentUICulture belong to one thread and are therefore
                    // set on the main thread, where the UI runs.
                    CultureInfo.DefaultThreadCurrentUICulture = ci;
                    _deviceService.BeginInvokeOnMainThread(() =>
                    {
                        CultureInfo.CurrentCulture = ci;
                        CultureInfo.CurrentUICulture = ci;
                    });
                }

                _appState.UserAccess.Set(userAccess);

                return true;
            }
        }
    }
}
