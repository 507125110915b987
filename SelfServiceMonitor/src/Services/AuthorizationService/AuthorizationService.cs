/*
 * Loads the user's access profile from the backend, applies its language as the app culture, and
 * stores it in shared app state. GetUserProfile shows a loading indicator during the call and
 * returns true once the profile is stored. Cancellation and HTTP operation failures return false
 * at once. Any other exception posts a notification, logs the error, and repeats the whole request
 * only if the user's answer is true.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using FreshMvvm;
using TALMEVIO.Http.Client.Rest;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.AppState.Notifications;
using SelfServiceMonitor.Infrastructure.LoggerService;
using SelfServiceMonitor.Resources;
using SelfServiceMonitorBackend.Client.AuthorizationApi;
using SelfServiceMonitorBackend.Contracts.AuthorizationApi;
using Mobile.Xamarin.Interfaces;

namespace SelfServiceMonitor.Services.AuthorizationService
{
  public class AuthorizationService : IAuthorizationService
  {
    private readonly IAuthorizationApiClient _authorizationApiClient;
    private readonly ILoadingIndicatorService _loadingIndicatorService;
    private readonly ILoggerService _loggerService;
    private readonly IDeviceService _deviceService;
    private readonly IAppState _appState;

    public AuthorizationService(IAuthorizationApiClient authorizationApiClient,
                                ILoadingIndicatorService loadingIndicatorService,
                                ILoggerService loggerService,
                                IDeviceService deviceService,
                                IAppState appState)
    {
      _authorizationApiClient = authorizationApiClient;
      _loadingIndicatorService = loadingIndicatorService;
      _loggerService = loggerService;
      _deviceService = deviceService;
      _appState = appState;
    }

    public async Task<bool> GetUserProfile(CancellationToken cancellationToken)
    {
      var retry = false;

      do
      {
        try
        {
          using ( _loadingIndicatorService.CreateLoadingIndicator() )
          {
            // The client call runs on a thread-pool task. The token only stops that task if it is
            // already cancelled before it starts; it does not abort a request in flight.
            var userAccess = await Task.Run(async () => await _authorizationApiClient.GetUserAccess(), cancellationToken);
            if (!string.IsNullOrEmpty(userAccess.Language))
            {
              var ci = CultureInfo.CreateSpecificCulture(userAccess.Language);
              // DefaultThreadCurrentUICulture covers threads created later. CurrentCulture is
              // per-thread, so it is set on the main thread itself, since this code may not be
              // running there after the await.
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
        catch ( Exception ex ) when ( ex is TaskCanceledException || ex is HttpOperationException )
        {
          return false;
        }
        catch ( Exception ex )
        {
          var notification = new GenericNotification
          {
            Title = AppResources.GetUserAccessFailedTitle,
            Message = AppResources.GenericErrorMessage,
            Accept = AppResources.TryAgain,
            Cancel = AppResources.Cancel,
            CancellationToken = cancellationToken
          };

          _appState.Notifications.Add(notification);

          await _loggerService.LogException(ex, nameof(GetUserProfile));

          // The loop waits here for the user's choice. Only a true result repeats the request;
          // false or null ends the loop.
          retry = await notification.UserAction.Task == true;
        }
      } while ( retry );

      // Reached only when the user declines to retry after an unexpected error.
      return false;
    }
  }
}
