/*
 * Bottom sheet content whose layout is declared in XAML compiled at build time; the constructor
 * only builds that layout.
 */
using Mobile.Xamarin.Controls.BottomSheet;
using Mobile.Xamarin.Models;
using SelfServiceMonitor.PageModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomSheetControlActionPage : BottomSheetContentView
    {
        public BottomSheetControlActionPage()
        {
            // Builds the controls declared in the paired XAML, so named elements stay null until
            // this call runs.
            InitializeComponent();
        }
    }
}
