/*
 * Names of the navigation stacks. LogoutHandler passes them to SwitchOutRootNavigation and to
 * container Unregister, so each value works as a lookup key and must match the name it was
 * registered under.
 */
namespace SelfServiceMonitor.Infrastructure
{
    public static class NavigationStacks
    {
        public static string LoginNavigationStack = "LoginNavigationStack";            
        public static string StoreSelectNavigationStack = "StoreSelectNavigationStack";
        public static string MainAppStack = "MainAppStack";
        public static string LogoutNavigationStack = "LogoutNavigationStack";
        public static string StartNavigationStack = "StartNavigationStack";
    }
}
