/*
 * Device identity: its Guid string and whether it has a scanner.
 */
namespace SelfServiceMonitor.Infrastructure.AppState
{
    public class DeviceState
    {
        public string Guid { get; set; }

        public bool HasScanner { get; set; }
    }
}
