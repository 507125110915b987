/*
 * Code-behind for a XAML page compiled at build time; it derives from PosContentPage and only
 * loads its markup.
 */
using Mobile.Xamarin.Controls.PosPage;
using Mobile.Xamarin.Infrastructure.AppColors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelfServiceMonitor.PageModels;
using SelfServiceMonitor.Resources;

namespace SelfServiceMonitor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartLiveSalePage : PosContentPage
    {
        public CartLiveSalePage()
        {
            // Builds the controls declared in the XAML; without this call the page has no content.
            InitializeComponent();
        }
    }
}
