/*
 * Groups monitored items either by priority or by area.
 */
namespace SelfServiceMonitor.Models
{
    public enum MonitorGroupViewType
    {
        Priority,
        Area,
    }
}
