// Stand-in for the UI library's service interfaces (Mobile.Xamarin.Interfaces); the app implements
// them (LoadingIndicatorService, DeviceService, AppService).
using System;
using Xamarin.Forms;

namespace Mobile.Xamarin.Interfaces
{
    /// <summary>Disposable "busy" tokens; a loading indicator shows while any token is alive.</summary>
    public interface ILoadingIndicatorService
    {
        IDisposable CreateLoadingIndicator(bool show = false);
        IDisposable UseCustomLoadingIndicator(IIsBusy customLoader);
        void LoadingIndicatorDisposed(IDisposable loadingIndicator);
        void RemoveAllLoadingIndicators();
    }

    /// <summary>Anything with a busy flag that a custom loading indicator toggles.</summary>
    public interface IIsBusy
    {
        bool IsBusy { get; set; }
    }

    public interface IDeviceService
    {
        void BeginInvokeOnMainThread(Action action);
    }

    /// <summary>The running application and the page on top of its navigation.</summary>
    public interface ICurrentAppService
    {
        Application CurrentApp { get; }
        Page PageOnTop { get; }
    }
}
