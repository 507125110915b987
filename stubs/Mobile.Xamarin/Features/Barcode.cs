// Stand-in for the UI library's namespace Mobile.Xamarin.Features.Common.Barcode, which the app
// imports without using a member of it.
namespace Mobile.Xamarin.Features.Common.Barcode
{
    internal static class BarcodeNamespace
    {
    }
}
