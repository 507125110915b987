/*
 * Code-behind for a bottom sheet content view whose layout is declared in XAML.
 */
using Xamarin.Forms;

namespace SelfServiceMonitor.Pages
{
    public partial class BottomSheetInputDatePage : Mobile.Xamarin.Controls.BottomSheet.BottomSheetContentView
    {
        public BottomSheetInputDatePage()
        {
            // Loads the paired XAML markup; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
