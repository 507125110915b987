/*
 * Bottom-sheet content view that tags itself with its type name as automation id, then loads its
 * compiled XAML.
 */
using Mobile.Xamarin.Controls.BottomSheet;

using SelfServiceMonitor.PageModels;
using SelfServiceMonitor.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomSheetInfoPage : BottomSheetContentView
    {
        public BottomSheetInfoPage()
        {
            // GetType returns the runtime type, so a subclass gets its own name here.
            AutomationId = GetType().Name;
            InitializeComponent();
        }
    }
}
