/*
 * A device service that can also set the device state and suspend or resume the scanner.
 */
using Mobile.Xamarin.Interfaces;
using Newtonsoft.Json;

namespace SelfServiceMonitor.Infrastructure.DeviceService
{
    public interface IScannerDeviceService : IDeviceService
    {
        void SetDeviceState();

        void ResumeScanner();
        void SuspendScanner();
    }
}
