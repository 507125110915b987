/*
 * Code-behind for a Xamarin.Forms view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideTabForTabletView : ContentView
    {
        public SideTabForTabletView()
        {
            // Builds the XAML-declared content of this view.
            InitializeComponent();
        }
    }
}
