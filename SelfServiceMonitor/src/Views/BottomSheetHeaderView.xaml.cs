/*
 * Code-behind for a content view whose XAML markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomSheetHeaderView : ContentView
    {
        public BottomSheetHeaderView()
        {
            // Builds the elements declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
