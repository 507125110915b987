// Stand-in for Xamarin.CommunityToolkit.Helpers.XCT: the toolkit's init call.
namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        /// <summary>Nothing to set up here: calling it only makes sure this assembly is loaded for the XAML.</summary>
        public static void Init()
        {
        }
    }
}
