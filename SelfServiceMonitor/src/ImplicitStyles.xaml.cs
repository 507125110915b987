/*
 * Code-behind for a Xamarin.Forms resource dictionary whose XAML is compiled at build time and
 * loaded when constructed.
 */
using Mobile.Xamarin.Controls;
using Mobile.Xamarin.Controls.BottomSheet;
using Mobile.Xamarin.Controls.PosPage;
using Mobile.Xamarin.Infrastructure.AppColors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImplicitStyles : ResourceDictionary
    {
        public ImplicitStyles()
        {
            // Fills the dictionary from the XAML markup; without this call it would stay empty.
            InitializeComponent();
        }
    }
}
