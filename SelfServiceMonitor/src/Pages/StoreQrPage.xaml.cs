/*
 * Page whose hardware back button runs the bound page model's primary action instead of the
 * default back navigation.
 */
using Mobile.Xamarin.Controls.PosPage;
using SelfServiceMonitor.PageModels;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StoreQrPage : PosContentPage
    {
        public StoreQrPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            if (BindingContext is StoreQrPageModel pageModel)
            {
                pageModel.OnPrimaryAction();
            }

            // Returning true marks the press as handled, so the page never pops, even when no
            // StoreQrPageModel is bound.
            return true;
        }
    }
}
