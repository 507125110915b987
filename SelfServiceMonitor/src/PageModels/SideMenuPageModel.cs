/*
 * The page model for the side menu: user info, a list of page icons, a logout command and a
 * command that opens the store QR page. While the view is showing, it subscribes to current-store
 * changes. Each change updates the displayed store name and fetches the store's QR code. The QR
 * entry becomes visible once a code has been fetched. The subscription is created on appearing and
 * disposed on disappearing, so those two overrides must stay paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.AppService;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.Models.Authentication;
using SelfServiceMonitor.Services.AuthenticationService;
using SelfServiceMonitor.Services.SurvellianceService;
using FreshMvvm;
using Mobile.Xamarin.Infrastructure.AppColors;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace SelfServiceMonitor.PageModels
{
    public class SideMenuPageModel : FreshBasePageModel
    {
        private StoreQrCode _storeQrCode;
        private readonly IAuthenticationService _authenticationService;
        private readonly IAppState _appState;

        public string Title { get; set; }
        public bool IsStoreQrVisible => _storeQrCode != null;
        public UserInfoModel UserInfoModel { get; }

        public ObservableRangeCollection<IconModel> IconPages { get; } = new ObservableRangeCollection<IconModel>();
        public IDisposable StoreSub { get; set; }
        public ICommand LogoutCommand { get; }
        public ICommand GoToStoreQrCommand { get; }
        
        public SideMenuPageModel(IAuthenticationService authenticationService, INotificationService notificationService, IAppService appService,
            IAppState appState, ISurvellianceServiceClient surveillanceServiceClient, IPushNotificationHubClient pushNotificationHubClient)
        {
            _authenticationService = authenticationService;
            _appState = appState;
            // _storeQrCode has not been assigned yet, so the third argument is always true here.
            UserInfoModel = new UserInfoModel(true, appState, _storeQrCode == null);

            LogoutCommand = new FreshAwaitCommand(async(obj) =>
            {
                await LogoutHandler.LogOut(authenticationService, appState, surveillanceServiceClient, pushNotificationHubClient, CoreMethods, notificationService);
                obj.SetResult(true);
            });
            
            GoToStoreQrCommand = new FreshAwaitCommand(async(obj) =>
            {
                // Without a fetched code, the command just completes.
                if (_storeQrCode != null)
                {
                    // The menu is hidden first, then the QR page is pushed modally with the code
                    // as its init data, which StoreQrPageModel.Init reads.
                    await appService.ShowMenu(false);
                    var page = FreshPageModelResolver.ResolvePageModel<StoreQrPageModel>(_storeQrCode);
                    await appService.PageOnTop.Navigation.PushModalAsync(page);
                }
                obj.SetResult(true);
            });
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            // Each appearance creates a fresh subscription stored in StoreSub; the store name
            // updates at once, while IsStoreQrVisible is raised only after the QR fetch completes.
            StoreSub = _appState.CurrentStore.StateChanged.Subscribe(async (currentStore) =>
            {
                UserInfoModel.StoreName = currentStore.State?.Name;
                _storeQrCode = await _authenticationService.GetStoreQrCode();
                RaisePropertyChanged(nameof(IsStoreQrVisible));
            });
            UserInfoModel.SetProperties();
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            // Ends store updates while the menu is hidden; this expects ViewIsAppearing to have
            // set StoreSub first.
            StoreSub.Dispose();
        }
        
        /// <summary>
        /// Copies only the icon, text and command from each entry and applies theme colors, with
        /// both active and current set to the positive color.
        /// </summary>
        public void SetPageIcons(Dictionary<string, IconModel> pageIcons)
        {
            IconPages.ReplaceRange(pageIcons.Select(pageIcon => new IconModel
            {
                Icon = pageIcon.Value.Icon,
                ActiveColor = AppColors.Instance.Positive,
                InactiveColor = AppColors.Instance.Icon,
                Text = pageIcon.Value.Text,
                CurrentColor = AppColors.Instance.Positive,
                Command = pageIcon.Value.Command
            }).ToList());
        }
    }
}
