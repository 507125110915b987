/*
 * Xamarin.Forms content view whose contents are defined in its XAML markup.
 */
using SelfServiceMonitor.PageModels;
using Xamarin.Forms;

namespace SelfServiceMonitor.Views
{
    public partial class ActionButtonsView : ContentView
    {
        public ActionButtonsView()
        {
            // Builds those XAML-defined children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
