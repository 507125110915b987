/*
 * Code-behind for a XAML view whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Mobile.Xamarin.Infrastructure.AppColors;

namespace SelfServiceMonitor.Views
{
    public partial class LoadingIndicator : ContentView
    {
        public LoadingIndicator()
        {
            // Without this call the view shows nothing, since its content comes from XAML.
            InitializeComponent();
        }
    }
}
