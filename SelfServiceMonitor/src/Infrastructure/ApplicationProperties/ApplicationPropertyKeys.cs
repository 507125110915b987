/*
 * Names the keys used in the app's stored properties. Each property returns a string equal to its
 * own name, so code and storage use the same spelling; ApplicationProperties.UserLogout clears six
 * of them.
 */
namespace SelfServiceMonitor.Infrastructure.ApplicationProperties
{
    public static class ApplicationPropertyKeys
    {
        public static string UnfinishedCartId => "UnfinishedCartId";
        public static string RefundDataModel => "RefundDataModel";
        /// <summary>
        /// Removed by the authentication service's LogOut rather than by UserLogout.
        /// </summary>
        public static string SelectedStore => "SelectedStore";
        public static string SelectedViewTypeMonitorView => "SelectedViewTypeMonitorView";
        public static string SelectedHorizontalView => "SelectedHorizontalView";
        public static string SelectedViewTypeLiveSaleView => "SelectedViewTypeLiveSaleView";
        public static string SelectedViewTypeSearchView => "SelectedViewTypeSearchView";
        public static string UnfinishedPaymentInformation => "UnfinishedPaymentInformation";
        public static string UseFrontCamera => "UseFrontCamera";
        public static string CurrentEnvironment => "CurrentEnvironment";
        public static string LoginType => "LoginType";
        public static string TenantId => "TenantId";
        public static string UserDetails => "UserDetails";
    }
}
