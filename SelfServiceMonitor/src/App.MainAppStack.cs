/*
 * Builds the signed-in navigation container. The side menu is the flyout and carries a settings
 * entry, and the monitor page is the detail. The finished container is kept in _mainAppStack for
 * App to show.
 */
using System.Collections.Generic;
using FreshMvvm;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.PageModels;
using SelfServiceMonitor.Resources;
using Xamarin.Forms;

namespace SelfServiceMonitor
{
    public partial class App
    {
        /// <summary>
        /// The monitor page is the detail; the side menu is the flyout.
        /// </summary>
        partial void CreateMainAppStack()
        {
            // Registered under the main stack name, so RemoveAuthenticatedContext can unregister
            // it by that name.
            var mainAppStack = new FreshMasterDetailNavigationContainer(NavigationStacks.MainAppStack);
            var sideMenu = FreshPageModelResolver.ResolvePageModel<SideMenuPageModel>();
            // A menu page that has no title of its own gets the localized menu name.
            sideMenu.Title ??= AppResources.Menu;
            mainAppStack.Flyout = sideMenu;
            // The menu's entry: Android's settings screen of the app.
            ((SideMenuPageModel)sideMenu.BindingContext).SetPageIcons(new Dictionary<string, IconModel>
            {
                [nameof(AppResources.ApplicationSettings)] = new IconModel
                {
                    Icon = IconsFactory.Wrench,
                    Text = AppResources.ApplicationSettings,
                    Command = new Command(() => DependencyService.Get<IAppSettingsService>()?.OpenAppSettings())
                }
            });
            mainAppStack.AddPage<SelfServiceMonitorPageModel>(AppResources.SelfServiceMonitorTitle);
            // Assigned last, so that if any step above throws, the field is never set;
            // IsStoredSignInValid then sees null and shows sign-in.
            _mainAppStack = mainAppStack;
        }
    }
}
