/*
 * Logs the user out in a fixed order: stop surveillance monitoring, unregister push notifications,
 * sign out, switch to the login navigation stack, remove the main-app and store-select navigation
 * services from the FreshMvvm container, then reset app state. Any exception ends the sequence, so
 * every later step is skipped. Instead, the error sound plays, and a generic alert is shown when a
 * notification service was passed in.
 */
using FreshMvvm;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Resources;
using SelfServiceMonitor.Services.AuthenticationService;
using SelfServiceMonitor.Services.SurveillanceService;
using SelfServiceMonitor.Services.SurvellianceService;
using System.Threading.Tasks;

namespace SelfServiceMonitor.Infrastructure
{
    public static class LogoutHandler
    {
        public static async Task LogOut(IAuthenticationService authenticationService, IAppState appState,
            ISurvellianceServiceClient survellianceService, IPushNotificationHubClient pushNotificationHubClient,
            IPageModelCoreMethods? coreMethods = null, INotificationService? notificationService = null)
        {
            try
            {
                // Nothing to stop before a store's main page has started monitoring.
                if (!(survellianceService is ISurveillanceServiceClient client && client.IsDisconnected()))
                    await survellianceService.StopAsync();

                // When no push client is supplied, unregistering is skipped rather than failing.
                pushNotificationHubClient?.UnRegister();

                await authenticationService.LogOut();

                coreMethods?.SwitchOutRootNavigation(NavigationStacks.LoginNavigationStack);

                // This runs after the root switch, so the login stack is already in place before
                // the other named navigation services leave the container.
                FreshIOC.Container.Unregister<IFreshNavigationService>(NavigationStacks.MainAppStack);
                FreshIOC.Container.Unregister<IFreshNavigationService>(NavigationStacks.StoreSelectNavigationStack);

                appState.Reset();
            }
            catch
            {
                PlaySounds.VibrateAndPlaySound(PlaySounds.SoundType.Error);
                if (notificationService != null)
                    await notificationService.DisplayAlert(AppResources.GenericErrorTitle, AppResources.GenericErrorMessage, AppResources.Cancel);
            }
        }
    }
}
