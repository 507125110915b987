// Stand-in for the Rg.Plugins.Popup.Extensions namespace, which the app imports but calls nothing from.
namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
    }
}
