/*
 * Code-behind for a bottom sheet content view that loads its XAML layout.
 */
using FreshMvvm;
using Mobile.Xamarin.Controls.BottomSheet;

namespace SelfServiceMonitor.Pages
{
    public partial class BottomSheetActionsPage : BottomSheetContentView
    {
        public BottomSheetActionsPage()
        {
            // GetType() gives the runtime type, so subclasses get their own automation ID.
            AutomationId = GetType().Name;
            InitializeComponent();
        }
    }
}
