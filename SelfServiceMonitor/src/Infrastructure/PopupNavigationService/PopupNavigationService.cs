/*
 * Gives one access point to popup navigation: the Rg.Plugins.Popup singleton, unless SetInstance
 * supplied a replacement. Passing null to SetInstance restores the singleton.
 */
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;

namespace SelfServiceMonitor.Infrastructure.PopupNavigationService
{
    public static class PopupNavigationService
    {
        private static IPopupNavigation _popupNavigation;
        public static IPopupNavigation Instance => _popupNavigation ?? PopupNavigation.Instance;

        public static void SetInstance(IPopupNavigation popupNavigation)
        {
            _popupNavigation = popupNavigation;
        }
    }
}
