/*
 * Builds the cart live sale view from its XAML, compiled ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartLiveSaleView
    {
        public CartLiveSaleView()
        {
            InitializeComponent();
        }
    }
}
