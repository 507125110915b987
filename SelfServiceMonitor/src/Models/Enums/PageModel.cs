/*
 * Lists the three pages: main, alarm log and live sales view.
 */
namespace SelfServiceMonitor.Models.Enums;

public enum PageModel
{
    Main,
    AlarmLog,
    LiveSalesView
}
