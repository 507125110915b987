/*
 * Holds the application name as a compile-time constant.
 */
namespace SelfServiceMonitor.Infrastructure.Constants;

public static class AppConstants
{
    public const string AppName = "SelfServiceMonitor";
}
