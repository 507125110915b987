/*
 * Runs a modal camera scan and hands its outcome to the opener through Result. When the view
 * appears, the hardware scanner is suspended and the camera turns on; when it disappears, both are
 * reversed. The first camera read, or the close command, stops scanning, completes Result with the
 * scanned text or null, and pops the page. The front or rear camera choice is read from the
 * application properties at construction and written back on each toggle. Result is always
 * completed with TrySetResult, so the first value wins and the later completion on disappearing
 * does no harm.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices;
using Mobile.Xamarin.FreshMvvm.PageModels;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.AppService;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.DeviceService;
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;

namespace SelfServiceMonitor.PageModels
{
    /// <summary>
    /// Camera scan page, opened modally by DisplayCameraScan. Result gets the scanned text, or
    /// null when the page is closed without a scan. The hardware scanner is suspended while the
    /// camera is in use.
    /// </summary>
    public class CameraScanPageModel : BasePageModel
    {
        private readonly IScannerDeviceService _deviceService;
        private readonly IApplicationProperties _applicationProperties;
        private bool _isScanning;
        private bool _isTorchOn;
        private bool _isCameraEnabled;
        /// <summary>
        /// A toggle replaces these options with a new object rather than changing them, so the
        /// binding sees a changed value.
        /// </summary>
        private MobileBarcodeScanningOptions _options;

        public CameraScanPageModel(IAppService appService, IScannerDeviceService deviceService, IApplicationProperties applicationProperties)
            : base(appService, deviceService)
        {
            _deviceService = deviceService;
            _applicationProperties = applicationProperties;
            // When nothing is stored the default is false, which means the rear camera.
            Options = CreateOptions(_applicationProperties.GetProperty(ApplicationPropertyKeys.UseFrontCamera, false));

            // Only the first read counts: scanning stops with it, so later reads are ignored.
            ScanResultCommand = new Command<Result>(scanResult =>
            {
                if (IsScanning)
                {
                    // Close clears IsScanning synchronously before its first await, and that is
                    // what stops a second read. A null scanResult completes Result with null, the
                    // same as closing without a scan.
                    Close(scanResult?.Text).SafeFireAndForget();
                }
            });
            CloseViewCommand = new Command(() => Close(null).SafeFireAndForget());
            ToggleFlashCommand = new Command(() => IsTorchOn = !IsTorchOn);
            ToggleCameraCommand = new Command(() => ToggleCamera().SafeFireAndForget());
        }

        public string HeaderText { get; set; }
        public string InfoText { get; set; }
        public string CloseText { get; set; }
        /// <summary>
        /// The opener must set this before the page appears. Completing it before the page is
        /// popped lets the awaiting caller resume while the page is still leaving.
        /// </summary>
        public TaskCompletionSource<string> Result { get; set; }

        public ImageSource ToggleCameraIcon => IconsFactory.CreateImageSource(IconsFactory.CameraSwitch, Color.White);
        public ImageSource CloseIcon => IconsFactory.CreateImageSource(IconsFactory.Close, Color.White);
        /// <summary>
        /// The icon is rebuilt on each get. IsTorchOn's setter raises the change for this property
        /// so the icon follows the torch.
        /// </summary>
        public ImageSource CurrentFlashIcon => IconsFactory.CreateImageSource(IsTorchOn ? IconsFactory.Flash : IconsFactory.FlashOff, Color.White);

        public ICommand ScanResultCommand { get; }
        public ICommand CloseViewCommand { get; }
        public ICommand ToggleFlashCommand { get; }
        public ICommand ToggleCameraCommand { get; }

        public bool IsScanning
        {
            get => _isScanning;
            set => SetProperty(ref _isScanning, value);
        }

        public bool IsTorchOn
        {
            get => _isTorchOn;
            set => SetProperty(ref _isTorchOn, value, onChanged: () => RaisePropertyChanged(nameof(CurrentFlashIcon)));
        }

        public bool IsCameraEnabled
        {
            get => _isCameraEnabled;
            set => SetProperty(ref _isCameraEnabled, value);
        }

        public MobileBarcodeScanningOptions Options
        {
            get => _options;
            set => SetProperty(ref _options, value);
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // The hardware scanner is suspended before the camera turns on, so the two never read
            // at the same time.
            _deviceService.SuspendScanner();
            IsCameraEnabled = true;
            IsScanning = true;
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            IsScanning = false;
            IsCameraEnabled = false;
            // The hardware scanner resumes only after the camera is off and scanning has stopped.
            _deviceService.ResumeScanner();
            // Leaving the page any other way (e.g. the back button) also ends the wait.
            Result?.TrySetResult(null);
            base.ViewIsDisappearing(sender, e);
        }

        private static MobileBarcodeScanningOptions CreateOptions(bool useFrontCamera)
        {
            return new MobileBarcodeScanningOptions { UseFrontCameraIfAvailable = useFrontCamera };
        }

        /// <summary>
        /// The choice is kept, so the next scan starts with the same camera. The camera restarts
        /// with the new options.
        /// </summary>
        private async Task ToggleCamera()
        {
            // UseFrontCameraIfAvailable is a nullable bool, and null counts as the rear camera.
            // From an unset value, the first toggle therefore picks the front camera.
            var useFrontCamera = !(Options.UseFrontCameraIfAvailable ?? false);
            // The choice is saved before the camera restarts; the save is awaited.
            await _applicationProperties.SetProperty(ApplicationPropertyKeys.UseFrontCamera, useFrontCamera);
            // Turning scanning off, swapping the options and turning it back on restarts the
            // camera view with the new options.
            IsScanning = false;
            Options = CreateOptions(useFrontCamera);
            IsScanning = true;
        }

        private async Task Close(string scannedText)
        {
            IsScanning = false;
            // If ViewIsDisappearing has already completed Result, this call does nothing and the
            // earlier null stays.
            Result?.TrySetResult(scannedText);
            await CoreMethods.PopPageModel(true, true);
        }
    }
}
