// Stand-in for Rg.Plugins.Popup.Services.PopupNavigation: the shared popup navigation, plus the back-press
// handling the Android Popup.SendBackPressed hands on to.
using System.Linq;
using Rg.Plugins.Popup.Contracts;

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();

        /// <summary>
        /// Offers a back press to the top popup of the given navigation (default: Instance). The popup is
        /// popped unless its OnBackButtonPressed returns true. Returns false when no popup is open, so the
        /// caller runs its own back handling.
        /// </summary>
        public static bool SendBackPressed(IPopupNavigation navigation = null)
        {
            navigation ??= Instance;
            var top = navigation.PopupStack.LastOrDefault();
            if (top == null)
                return false;

            if (!top.SendBackButtonPressed())
                navigation.PopAsync();
            return true;
        }
    }
}
