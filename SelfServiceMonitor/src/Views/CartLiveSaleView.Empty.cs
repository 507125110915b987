using Rg.Plugins.Popup.Pages;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Models.PosApi;
using SelfServiceMonitor.Models.Receipts;
using Xamarin.Forms;

namespace SelfServiceMonitor.Views
{
    public partial class CartLiveSaleView
    {
       
    }
}
