/*
 * Runs the login screen, which offers two paths: email login through the authentication service,
 * and cashier login for a store chosen by scanning a store QR code on LoginScanPageModel. When no
 * store is selected, the cashier command pushes the scan page and waits on a TaskCompletionSource
 * it passes in. Unless the scan page reports failure, the command then saves the Cashier login
 * type, so IsCashierLogin turns true once a store is set. The cashier number and PIN can be typed
 * or filled from a cashier card barcode, read by the camera or by scanner messages that arrive
 * while the page is visible. LogIn keeps one CancellationTokenSource in a field, cancels the
 * previous attempt and, on success, swaps the root navigation stack.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices;
using FreshMvvm;
using Mobile.Xamarin.Interfaces;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.AppService;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.DeviceService;
using SelfServiceMonitor.Infrastructure.FreshMvvmExtensions;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Models.Authentication;
using SelfServiceMonitor.Resources;
using SelfServiceMonitor.Services.AuthenticationService;
using SelfServiceMonitorBackend.Contracts.StoreApi;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SelfServiceMonitor.PageModels
{
    public class LoginPageModel : PosPageModel
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly ILoadingIndicatorService _loadingIndicatorService;
        private readonly IApplicationProperties _applicationProperties;
        private readonly IAppState _appState;

        private string _selectedStore;
        /// <summary>
        /// Set by a cashier login press and cleared by LogIn. The two error texts stay null until
        /// it is set, so an untouched form shows no "required" messages.
        /// </summary>
        private bool _loginPressed;
        private string _cashierNo;
        private string _pin;
        /// <summary>
        /// Each LogIn attempt creates a new source. The next attempt cancels and disposes it, and
        /// so does the view appearing again.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public string SelectedStore
        {
            get => _selectedStore;
            set
            {
                // IsCashierLogin depends on SelectedStore, so the view is told to re-read it
                // whenever the store changes.
                SetProperty(ref _selectedStore, value, nameof(SelectedStore), () =>
                {
                    RaisePropertyChanged(nameof(IsCashierLogin));
                });
            }
        }

        public string CashierNoErrorText => string.IsNullOrWhiteSpace(CashierNo) && _loginPressed ? AppResources.FieldRequired : null;
        public string PinErrorText => string.IsNullOrWhiteSpace(Pin) && _loginPressed ? AppResources.FieldRequired : null;

        public string CashierNo
        {
            get => _cashierNo;
            set => SetProperty(ref _cashierNo, value);
        }

        public string Pin
        {
            get => _pin;
            set => SetProperty(ref _pin, value);
        }

        public bool IsCashierLogin
        {
            // When no login type has been saved, it defaults to Email, so cashier mode needs both
            // a selected store and an explicit Cashier setting.
            get => !string.IsNullOrEmpty(SelectedStore) && _applicationProperties.GetProperty(ApplicationPropertyKeys.LoginType, LoginType.Email) == LoginType.Cashier;
        }

        public ObservableRangeCollection<string> Errors { get; } = new ObservableRangeCollection<string>();

        public ICommand LoginWithEmail { get; }

        public ICommand LoginWithCashier { get; }

        public ICommand ScanCashierCard { get; }
        public ICommand Scan { get; }

        public LoginPageModel(
            IAuthenticationService authenticationService,
            IScannerDeviceService deviceService,
            INotificationService notificationService,
            ILoadingIndicatorService loadingIndicatorService,
            IApplicationProperties applicationProperties,
            IAppService mainPageService, IAppState appState)
            : base(mainPageService, deviceService, notificationService, appState)
        {
            _authenticationService = authenticationService;
            _loadingIndicatorService = loadingIndicatorService;
            _applicationProperties = applicationProperties;
            _appState = appState;

            // The command has three outcomes: scan a store, validate and log in as a cashier, or
            // just switch the saved mode to Cashier.
            LoginWithCashier = new FreshAwaitCommand(async (param, obj) =>
            {
                // A non-null param is cast to bool, and true forces a rescan even when a store is
                // already selected.
                if (string.IsNullOrEmpty(SelectedStore) || (param != null && (bool)param))
                {
                    var resultTcs = new TaskCompletionSource<bool?>();
                    await CoreMethods.PushPageModel<LoginScanPageModel>(page =>
                    {
                        page.Result = resultTcs;
                    }, true, true);

                    // The scan page completes this with true for a valid store code, false for a
                    // bad code or failed lookup, and null when cancelled or left. Only false shows
                    // the error. A null result falls through to saving the Cashier type.
                    var scanResult = await resultTcs.Task;
                    if (scanResult == false)
                    {
                        _notificationService.DisplayDismissableAlert(AppResources.LoginFailed, AppResources.GenericErrorMessage, AppResources.Cancel)
                            .SafeFireAndForget();

                        PlaySounds.VibrateAndPlaySound(PlaySounds.SoundType.Error);
                    }
                    else
                    {
                        await SaveLoginType(LoginType.Cashier);
                    }
                }
                else if (IsCashierLogin)
                {
                    _loginPressed = true;
                    // Both fields must be non-blank. Otherwise the error texts are re-raised so
                    // the view shows them, and no login happens.
                    if (!string.IsNullOrEmpty(CashierNoErrorText) || !string.IsNullOrEmpty(PinErrorText))
                    {
                        RaisePropertyChanged(nameof(CashierNoErrorText));
                        RaisePropertyChanged(nameof(PinErrorText));
                    }
                    else
                    {
                        // Not awaited, so the command completes at once. LogIn reports failures
                        // itself through alerts and Errors.
                        LogIn(true).SafeFireAndForget();
                    }
                }
                else
                {
                    // A store is known but the mode is Email, so this press only switches to
                    // cashier mode and shows the cashier fields.
                    await SaveLoginType(LoginType.Cashier);
                }

                obj.SetResult(true);
            });

            LoginWithEmail = new FreshAwaitCommand((param, obj) =>
            {
                // Clears the cashier fields, so LogIn passes null credentials to the
                // authentication service for the email path.
                CashierNo = null;
                Pin = null;
                Errors.Clear();
                LogIn().SafeFireAndForget();
                obj.SetResult(true);
            });

            ScanCashierCard = new FreshAwaitCommand(async (param, obj) =>
                {
                    var barcode = await CoreMethods.DisplayCameraScan(AppResources.ScanCashierHeader, AppResources.ScanCashierText);
                    // Closing the camera without a scan is not a failed card.
                    if (barcode != null)
                        DecodeCashierCardAndLogIn(barcode);
                    obj.SetResult(true);
                });
        }


        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            // When a restart is requested, the store is cleared and no scanner subscription is
            // made for this appearance.
            if (_appService.AskForRestartIfNeeded())
            {
                SelectedStore = null;
                return;
            }

            // Hardware scanner results are routed here only while the page is visible.
            // ViewIsDisappearing removes the subscription.
            MessagingCenter.Subscribe<string, string>(this, CustomEvents.ItemScanned, (a, barcode) =>
            {
                DecodeCashierCardAndLogIn(barcode);
            });

            SelectStore();

            // Cancels any login attempt still running from a previous visit.
            _cancellationTokenSource.TryCancelAndDispose();
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            MessagingCenter.Unsubscribe<string, string>(this, CustomEvents.ItemScanned);
            base.ViewIsDisappearing(sender, e);
        }

        private void SelectStore()
        {
            // Reads the store that LoginScanPageModel saved as JSON under the same key.
            var store = _applicationProperties.GetPropertyFromJson<StoreInfo>(ApplicationPropertyKeys.SelectedStore);
            if (store != null)
            {
                _appState.CurrentStore.Set(store);
                // Falls back to the store number when the name is empty. For example, StoreNo 12
                // with no name shows "{Store}: 12" using the localized Store label.
                SelectedStore = !string.IsNullOrEmpty(store.Name) ? store.Name : $"{AppResources.Store}: {store.StoreNo}";
            }
        }

        private void DecodeCashierCardAndLogIn(string barcode)
        {
            // Card scans are ignored until a store has been selected.
            if (string.IsNullOrEmpty(SelectedStore))
            {
                return;
            }

            // Splits at the first "$$$" only. For example, "1042$$$7788" gives cashier 1042 and
            // PIN 7788, while "1042$$$77$$$88" keeps the PIN as "77$$$88".
            var barcodeSplit = barcode?.Split(new string[] { "$$$" }, 2, StringSplitOptions.None);
            // A null barcode makes barcodeSplit null, so the Length check fails and the error
            // alert is shown.
            if (barcodeSplit?.Length != 2 || string.IsNullOrEmpty(barcodeSplit[0]) || string.IsNullOrEmpty(barcodeSplit[1]))
            {
                _notificationService.DisplayDismissableAlert(AppResources.LoginFailed, AppResources.GenericErrorMessage, AppResources.Cancel)
                    .SafeFireAndForget();

                PlaySounds.VibrateAndPlaySound(PlaySounds.SoundType.Error);
                return;
            }

            CashierNo = barcodeSplit[0];
            Pin = barcodeSplit[1];
            // Executes with a null param on the main thread. If the saved mode is still Email,
            // this only switches to cashier mode and leaves the filled fields for another press.
            _deviceService.BeginInvokeOnMainThread(() =>
            {
                LoginWithCashier.Execute(null);
            });

        }

        private async Task SaveLoginType(LoginType loginType)
        {
            await _applicationProperties.SetProperty(ApplicationPropertyKeys.LoginType, loginType);
            RaisePropertyChanged(nameof(IsCashierLogin));
        }

        private async Task LogIn(bool onPremIdProvider = false)
        {
            // Hides any validation errors before the attempt starts.
            _loginPressed = false;
            RaisePropertyChanged(nameof(CashierNoErrorText));
            RaisePropertyChanged(nameof(PinErrorText));
            // Drops the previous authenticated context before authenticating again.
            _appService.RemoveAuthenticatedContext();

            _cancellationTokenSource.TryCancelAndDispose();

            Result logInResult = null;
            using (var loadingIndicator = _loadingIndicatorService.CreateLoadingIndicator(false))
            {
                using (_cancellationTokenSource = new CancellationTokenSource())
                {
                    logInResult = await _authenticationService.LogIn(CashierNo, Pin, _cancellationTokenSource.Token);
                }
            }

            // Success is nullable. False with no error messages shows a generic alert, and
            // messages are listed only on the cashier path. A null Success returns without any
            // alert.
            if (logInResult.Success != true)
            {
                if (logInResult.Success == false && !logInResult.Errors.Any())
                {
                    _notificationService.DisplayDismissableAlert(AppResources.LoginFailed, AppResources.GenericErrorMessage, AppResources.Cancel)
                        .SafeFireAndForget();

                    PlaySounds.VibrateAndPlaySound(PlaySounds.SoundType.Error);
                }

                if (onPremIdProvider)
                {
                    Errors.ReplaceRange(logInResult.Errors);
                }

                return;
            }

            // A successful email login records Email as the login type, so later visits start in
            // email mode.
            if (!onPremIdProvider)
            {
                await SaveLoginType(LoginType.Email);
            }

            // Navigation happens only if the user is logged in and the authenticated context
            // initializes. Cashier logins go straight to the main app, and email logins go to
            // store selection.
            if (_authenticationService.IsUserLoggedIn() && _appService.InitializeAuthenticatedContext())
            {
                CashierNo = null;
                Pin = null;
                Errors.Clear();
                
                if (onPremIdProvider)
                {
                    CoreMethods.SwitchOutRootNavigation(NavigationStacks.MainAppStack);
                }
                else
                {
                    CoreMethods.SwitchOutRootNavigation(NavigationStacks.StoreSelectNavigationStack);
                }
            }
        }
    }
}
