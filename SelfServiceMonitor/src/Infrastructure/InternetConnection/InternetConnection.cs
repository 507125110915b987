/*
 * Reports internet availability by querying Xamarin.Essentials on each read.
 */
using Xamarin.Essentials;

namespace SelfServiceMonitor.Infrastructure.InternetConnection
{
    public class InternetConnection : IInternetConnection
    {
        #region Properties

        /// <summary>
        /// Any other NetworkAccess value, such as Local or ConstrainedInternet, gives false.
        /// </summary>
        public bool IsConnected => Connectivity.NetworkAccess == NetworkAccess.Internet;

        #endregion
    }
}
