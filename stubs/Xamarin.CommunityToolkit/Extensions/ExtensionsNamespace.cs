// Stand-in for the Xamarin.CommunityToolkit.Extensions namespace, which the app imports but calls nothing from.
namespace Xamarin.CommunityToolkit.Extensions
{
    public static class ExtensionsNamespace
    {
    }
}
