/*
 * Defines a page derived from PosContentPage whose only behaviour is building its declared layout
 * when it is constructed.
 */
using Humanizer;
using TALMEVIO.POSReporting.POSLogExtractorService.Contract.Models;
using Mobile.Xamarin.Controls.PosPage;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.Pages.Models;
using SelfServiceMonitor.Services;
using SelfServiceMonitor.ViewModels.CartLiveSale;
using SelfServiceMonitorBackend.Contracts.Request;
using SelfServiceMonitorBackend.Contracts.Response;
using SelfServiceMonitorBackend.Models;
using SurveillanceService.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LivePosTransactionModel = TALMEVIO.POSReporting.POSLogExtractorService.Contract.Models.LivePosTransactionModel;
using TransactionItemModel = TALMEVIO.POSReporting.POSLogExtractorService.Contract.Models.TransactionItemModel;

namespace SelfServiceMonitor.Pages
{
    public partial class CartLiveSalePage : PosContentPage
    {
        /// <summary>
        /// Takes no arguments, so the page can be created directly with new and needs no services
        /// or data up front.
        /// </summary>
        public CartLiveSalePage()
        {
            // Loads the page's Xamarin.Forms layout and sets its named controls; any code added
            // here that touches those controls must run after this call.
            InitializeComponent();
        }
    }
}
