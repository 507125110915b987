/*
 * Code-behind for a page whose XAML is compiled at build time; its constructor only builds the
 * declared layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomSheetReceiptItemPage
    {
        public BottomSheetReceiptItemPage()
        {
            // Creates the controls declared in the page's XAML; without this call the page has no
            // content.
            InitializeComponent();
        }
    }
}
