using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Pages
{
    /// <summary>
    /// The side menu of the main app stack: who is signed in and where, the app's page entries,
    /// the store set-up QR code and logout.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideMenuPage : ContentPage
    {
        public SideMenuPage()
        {
            InitializeComponent();
        }
    }
}
