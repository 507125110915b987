// Stand-in for the UI library's namespace Mobile.Xamarin.Controls.PosPage.Alert, which the app
// imports without using a member of it; alerts go through Xamarin.Forms' own DisplayAlert.
namespace Mobile.Xamarin.Controls.PosPage.Alert
{
    internal static class AlertNamespace
    {
    }
}
