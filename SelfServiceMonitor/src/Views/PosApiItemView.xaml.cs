/*
 * Code-behind for a XAML-compiled content view; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PosApiItemView : ContentView
    {
        public PosApiItemView()
        {
            // Builds the XAML-declared children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
