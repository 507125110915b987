/*
 * Reads a store QR code that sets up cashier login and reports the outcome through Result, a
 * TaskCompletionSource supplied by LoginPageModel. Result is true for a usable code, false for a
 * bad code or failed tenant lookup, and null when the user cancels or leaves. The code can arrive
 * from the camera command, from scanner messages while the page is visible, or as a
 * TaskCompletionSource<string> handed back through ReverseInit. Every outcome uses TrySetResult,
 * so only the first one counts.
 */
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using System.Threading.Tasks;
using System.Windows.Input;
using System;
using FreshMvvm;
using SelfServiceMonitor.Infrastructure.AppService;
using SelfServiceMonitor.Infrastructure.DeviceService;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Infrastructure.FreshMvvmExtensions;
using SelfServiceMonitor.Resources;
using SelfServiceMonitor.Infrastructure;
using Xamarin.Forms;
using AsyncAwaitBestPractices;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitorBackend.Client.LoginApi;
using Newtonsoft.Json;
using SelfServiceMonitor.Models.Authentication;

namespace SelfServiceMonitor.PageModels
{
    public class LoginScanPageModel : PosPageModel
    {
        private readonly IApplicationProperties _applicationProperties;
        private readonly ILoginApiClient _loginApiClient;

        /// <summary>
        /// True while the camera page covers this one, so OnNavigatedFrom does not treat that
        /// navigation as the user leaving.
        /// </summary>
        private bool _cameraScanning;

        public ICommand CancelCommand { get; }

        public ICommand ScanCommand { get; }

        public TaskCompletionSource<bool?> Result { get; set; }

        public LoginScanPageModel(
            IAppService mainPageService,
            IScannerDeviceService deviceService,
            INotificationService notificationService,
            IAppState appState,
            IApplicationProperties applicationProperties,
            ILoginApiClient onPremLoginApiClient)
            : base(mainPageService, deviceService, notificationService, appState)
        {
            CancelCommand = new FreshAwaitCommand(async (param, obj) =>
            {
                // The page is popped before Result is completed with null. If OnNavigatedFrom runs
                // during the pop, it has already set null.
                await CoreMethods.PopPageModel(obj, true, true);
                Result.TrySetResult(null);
                obj.SetResult(true);
            });

            ScanCommand = new FreshAwaitCommand(async (param, obj) =>
            {
                // Set before the camera opens because opening it navigates away from this page.
                _cameraScanning = true;
                var result = await CoreMethods.DisplayCameraScan(AppResources.ScanStoreHeader, AppResources.ScanStoreText);
                _cameraScanning = false;
                // Closing the camera without a scan leaves this page open for another try.
                if (result != null)
                    await UseScanResult(result);
                obj.SetResult(true);
            });

            _applicationProperties = applicationProperties;
            _loginApiClient = onPremLoginApiClient;
        }

        public override void ReverseInit(object returnedData)
        {
            base.ReverseInit(returnedData);
            if (returnedData != null)
            {
                // Only a returned TaskCompletionSource<string> counts as a scan. Any other
                // returned data is ignored.
                if (returnedData is TaskCompletionSource<string> scanResult)
                {
                    _cameraScanning = false;
                    UseScanResult(scanResult.Task).SafeFireAndForget();
                }
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            MessagingCenter.Subscribe<string, string>(this, CustomEvents.ItemScanned, async (a, json) =>
            {
                await UseScanResult(json);
            });
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            MessagingCenter.Unsubscribe<string, string>(this, CustomEvents.ItemScanned);
        }

        public override Task OnNavigatedFrom()
        {
            // TrySetResult does nothing if a scan already completed Result, so this only covers
            // leaving without a result.
            if (!_cameraScanning)
            {
                Result.TrySetResult(null);
            }

            return base.OnNavigatedFrom();
        }

        private async Task UseScanResult(Task<string> qrData)
        {
            var qr = await qrData;
            await UseScanResult(qr);
        }

        private async Task UseScanResult(string qrData)
        {
            // JSON that fails to parse is swallowed, leaving storeQr null, which reports false.
            StoreQrCode storeQr = null;
            try
            {
                storeQr = JsonConvert.DeserializeObject<StoreQrCode>(qrData);
            }
            catch
            { }

            // The code needs a non-empty TenantId and a StoreInfo.
            if (storeQr == null || string.IsNullOrEmpty(storeQr.TenantId) || storeQr.StoreInfo == null)
            {
                Result.TrySetResult(false);
            }
            else
            {
                try
                {
                    var url = await _loginApiClient.GetTenantLoginUrl(storeQr.TenantId);
                    // The store is saved before the URL is checked, so it stays saved even when
                    // the result is false.
                    await _applicationProperties.SetPropertyAsJson(ApplicationPropertyKeys.SelectedStore, storeQr.StoreInfo);
                    // The tenant login URL must parse as an absolute URI. Only then is the tenant
                    // id saved and success reported.
                    if (!string.IsNullOrEmpty(url) && Uri.TryCreate(url, UriKind.Absolute, out var uri))
                    {
                        await _applicationProperties.SetProperty(ApplicationPropertyKeys.TenantId, storeQr.TenantId);
                        Result.TrySetResult(true);
                    }
                    else
                    {
                        Result.TrySetResult(false);
                    }
                }
                catch
                {
                    // Any exception from the lookup or from saving reports false instead of
                    // propagating.
                    Result.TrySetResult(false);
                }
            }

            // The page pops itself after every handled scan, whatever the outcome.
            await CoreMethods.PopPageModel(true, true);
        }
    }
}
