/*
 * Code-behind for a content view whose layout is declared in its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SwipeViewCompressed : ContentView
    {
        public SwipeViewCompressed()
        {
            // Builds the child elements declared in the XAML.
            InitializeComponent();
        }
    }
}
