/*
 * Code-behind for a bottom-sheet content view whose layout lives in XAML.
 */
using Mobile.Xamarin.Controls.BottomSheet;

namespace SelfServiceMonitor.Pages
{
    public partial class BottomSheetPosUnitPage : BottomSheetContentView
    {
        public BottomSheetPosUnitPage()
        {
            // Builds the XAML-declared controls; they are null before this runs.
            InitializeComponent();
        }
    }
}
