using FreshMvvm;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.PageModels;
using SelfServiceMonitor.Resources;

namespace SelfServiceMonitor
{
    public partial class App
    {
        /// <summary>
        /// The monitor page is the detail; the side menu is the flyout.
        /// </summary>
        partial void CreateMainAppStack()
        {
            var mainAppStack = new FreshMasterDetailNavigationContainer(NavigationStacks.MainAppStack);
            var sideMenu = FreshPageModelResolver.ResolvePageModel<SideMenuPageModel>();
            sideMenu.Title ??= AppResources.Menu;
            mainAppStack.Flyout = sideMenu;
            mainAppStack.AddPage<SelfServiceMonitorPageModel>(AppResources.SelfServiceMonitorTitle);
            _mainAppStack = mainAppStack;
        }
    }
}
