/*
 * String identifiers for application events, kept in one place so that code raising an event and
 * code listening for it use exactly the same text.
 */
namespace SelfServiceMonitor.Infrastructure
{
    public static class CustomEvents
    {
        public static string ScreenLocked = "screenlocked_event";
        public static string ItemScanned = "itemscanned_event";
        public static string HasScanner = "HasScanner";
        public static string ResumeScanner = "ResumeScanner";
        public static string SuspendScanner = "SuspendScanner";
        public static string EnvironmentSet = "EnvironmentSet";
        public static string StoreChanged = "StoreChanged";
    }
}
