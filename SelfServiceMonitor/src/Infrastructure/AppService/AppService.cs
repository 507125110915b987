/*
 * Gives services access to the running Xamarin.Forms application: its main page size, the page on
 * top and the side menu. It also passes the restart and authenticated-context operations on to the
 * App class. Every cast here assumes the current application is App and, for ShowMenu, that the
 * main page is a FreshMvvm master-detail container; otherwise an InvalidCastException is thrown.
 */
using System.Threading.Tasks;
using Mobile.Xamarin.Controls.PosPage.Alert;
using Mobile.Xamarin.Infrastructure;
using Mobile.Xamarin.Interfaces;
using SelfServiceMonitor.Infrastructure.NotificationService;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SelfServiceMonitor.Infrastructure.AppService
{
    public class AppService : IAppService, ICurrentAppService
    {
        public Xamarin.Forms.Application CurrentApp => Xamarin.Forms.Application.Current;
        public double Height => CurrentApp.MainPage.Height;
        public double Width => CurrentApp.MainPage.Width;
        public Page PageOnTop => CurrentApp.MainPage.GetHandlerOnTop<Page>();

        public async Task RestoreScreenState()
        {
            await App.RestoreScreenState();
        }

        public async Task ShowMenu(bool showMenu)
        {
            // The change is queued on the UI thread and not awaited, so the returned task can
            // finish before the menu state actually changes.
            Device.BeginInvokeOnMainThread(() =>
            {
                ((FreshMvvm.FreshMasterDetailNavigationContainer)CurrentApp.MainPage).IsPresented = showMenu;
            });
            if (Device.RuntimePlatform == Device.Android)
            {
                await Task.Delay(200); // Wait for the hamburger animation to happen
            }
        }

        public bool AskForRestartIfNeeded()
        {
            return ((App)CurrentApp).AskForRestartIfNeeded();
        }

        public bool InitializeAuthenticatedContext()
        {
            return ((App)CurrentApp).InitializeAuthenticatedContext();
        }

        public void RemoveAuthenticatedContext()
        {
            ((App)CurrentApp).RemoveAuthenticatedContext();
        }
    }
}
