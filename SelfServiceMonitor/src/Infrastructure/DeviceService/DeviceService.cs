/*
 * Wraps Xamarin.Forms Device calls for platform checks and main-thread dispatch, closes the app
 * through a platform service, and tracks scanner suspension. SetDeviceState marks the shared app
 * state as having a scanner. ResumeScanner and SuspendScanner read that flag together with a local
 * active flag, so each real transition is broadcast through MessagingCenter once, and repeated
 * calls in the same direction send nothing.
 */
using System;
using System.Threading.Tasks;
using Mobile.Xamarin.Interfaces;
using Xamarin.Forms;

namespace SelfServiceMonitor.Infrastructure.DeviceService
{
    public class DeviceService : IScannerDeviceService, IDeviceService
    {
        /// <summary>
        /// Starts true, so a first ResumeScanner sends nothing until SuspendScanner has run. The
        /// flag is per instance, so separate instances track it separately.
        /// </summary>
        private bool ScannerIsActive { get; set; } = true;

        private readonly AppState.IAppState _appState;

        public DeviceService(AppState.IAppState appState)
        {
            _appState = appState;
        }

        public bool IsAndroid => Device.RuntimePlatform == Device.Android;
        public bool IsIos => Device.RuntimePlatform == Device.iOS;

        public void BeginInvokeOnMainThread(Action action)
        {
            Device.BeginInvokeOnMainThread(action);
        }

        public Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            return Device.InvokeOnMainThreadAsync(func);
        }

        public Task InvokeOnMainThreadAsync(Action action)
        {
            return Device.InvokeOnMainThreadAsync(action);
        }

        public Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            return Device.InvokeOnMainThreadAsync(funcTask);
        }

        public Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            return Device.InvokeOnMainThreadAsync(funcTask);
        }

        public void CloseApp()
        {
            // The null-conditional makes this a no-op when no ICloseApp implementation is
            // registered for the platform.
            DependencyService.Get<ICloseApp>()?.CloseApp();
        }

        public void SetDeviceState()
        {
            _appState.DeviceState.Update(x =>
            {
                x.HasScanner = true;
            });
        }

        /// <summary>
        /// Until SetDeviceState has set HasScanner, neither this method nor SuspendScanner sends a
        /// message or changes ScannerIsActive.
        /// </summary>
        public void ResumeScanner()
        {
            if (_appState.DeviceState.Get().HasScanner && !ScannerIsActive)
            {
                ScannerIsActive = true;
                MessagingCenter.Send(this, CustomEvents.ResumeScanner);
            }
        }
        public void SuspendScanner()
        {
            if (_appState.DeviceState.Get().HasScanner && ScannerIsActive)
            {
                ScannerIsActive = false;
                MessagingCenter.Send(this, CustomEvents.SuspendScanner);
            }
        }
    }
}
