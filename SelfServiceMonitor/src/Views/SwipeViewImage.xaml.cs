/*
 * Code-behind for a Xamarin.Forms content view whose layout comes entirely from its compiled XAML.
 */
using Mobile.Xamarin.Infrastructure.AppColors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SwipeViewImage : ContentView
    {
        public SwipeViewImage()
        {
            // Builds the children declared in the XAML; without this call the view renders empty.
            InitializeComponent();
        }
    }
}
