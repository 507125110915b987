/*
 * Fills a bottom sheet of receipt lines from the object it is opened with. Init switches on that
 * object. A live Item becomes a single row, with a price summary built by Details. A PosReceipt
 * from the sales history becomes one row per article, and each row's command pushes another
 * instance of this sheet with that line's Item, which then takes the first branch.
 */
using System.Linq;
using System.Windows.Input;
using AsyncAwaitBestPractices;
using Mobile.Xamarin.Infrastructure;
using Mobile.Xamarin.Interfaces;
using SelfServiceMonitor.Models.PosApi;
using SelfServiceMonitor.Resources;
using SelfServiceMonitorBackend.Contracts.SalesHistoryApi;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace SelfServiceMonitor.PageModels
{
    /// <summary>
    /// A sheet of receipt lines: opened with one live-view item it shows that item's details;
    /// opened with a previous receipt of the lane it lists its lines, and a tapped line opens its
    /// details over it.
    /// </summary>
    public class BottomSheetReceiptItemPageModel : BottomSheetBasePageModel
    {
        public BottomSheetReceiptItemPageModel(ICurrentAppService appService, IDeviceService deviceService) : base(appService, deviceService)
        {
            // Both close this sheet (the one under it stays).
            CancelActionCommand = PrimaryActionCommand = new Command(() => CoreMethods.PopBottomSheetPageModel().SafeFireAndForget());
        }

        /// <summary>
        /// One line of the sheet.
        /// </summary>
        public class ReceiptItemRow
        {
            public Item Item { get; set; }
            public ImageSource ImageSource { get; set; }
            /// <summary>
            /// Left null on the single-item sheet, so that row opens nothing; on a receipt line it
            /// pushes the detail sheet, with CommandParameter as the Item.
            /// </summary>
            public ICommand Command { get; set; }
            public object CommandParameter { get; set; }
        }

        public string Header { get; private set; }

        public string SubHeader { get; private set; }

        /// <summary>
        /// The line's unit price, discount, note and return or gift mark.
        /// </summary>
        public string ActionHeader { get; private set; }

        public ObservableRangeCollection<ReceiptItemRow> BottomSheetItems { get; } = new ObservableRangeCollection<ReceiptItemRow>();

        public bool IsFooterVisible => true;

        public string CancelActionText => AppResources.Cancel;

        public ICommand CancelActionCommand { get; }

        public string SecondaryActionText => null;

        public ICommand SecondaryActionCommand => null;

        public string PrimaryActionText => AppResources.Ok;

        public ICommand PrimaryActionCommand { get; }

        public override void Init(object initData)
        {
            base.Init(initData);
            // Any other init data leaves the texts null and the list empty.
            switch (initData)
            {
                case Item item:
                    Header = item.Text;
                    SubHeader = item.Ean;
                    ActionHeader = Details(item);
                    BottomSheetItems.Add(new ReceiptItemRow { Item = item });
                    break;
                case PosReceipt receipt:
                    // For example, sequence 57 with total 149.5 gives "#57  149.50"; N2 uses the
                    // current culture's separators.
                    Header = $"#{receipt.SequenceNumber}  {receipt.TotalAmount:N2}";
                    SubHeader = receipt.MemberNumber;
                    // Each tap pushes a new sheet on top, and Cancel or OK on it returns to this
                    // list.
                    var open = new Command<Item>(item => CoreMethods.PushBottomSheetPageModel<BottomSheetReceiptItemPageModel>(item).SafeFireAndForget());
                    // A null item list gives an empty sheet. Only text, quantity, unit, unit price
                    // and total are copied, so the detail sheet of such a line shows no EAN,
                    // discount, note or return or gift mark. The unit cast keeps the numeric enum
                    // value.
                    BottomSheetItems.AddRange((receipt.Items ?? new System.Collections.Generic.List<ArticleInfo>()).Select(article => new Item
                    {
                        Text = article.Text,
                        Quantity = article.Quantity,
                        UnitOfMeasure = (SurveillanceService.Contract.Common.UnitOfMeasure)article.UnitOfMeasure,
                        UnitPrice = article.UnitPrice,
                        Total = article.Total
                    }).Select(item => new ReceiptItemRow { Item = item, Command = open, CommandParameter = item }).ToList());
                    break;
            }
        }

        /// <summary>
        /// For example "2 x 21.90, discount 5.00, Return".
        /// </summary>
        private static string Details(Item item)
        {
            // The quantity is shown without its sign. A return line of -2 at 21.90 reads "2 x
            // 21.90", and the return mark tells it apart.
            var parts = new[]
            {
                $"{System.Math.Abs(item.Quantity):0.###} x {item.UnitPrice:N2}",
                item.TotalDiscountAmount != 0 ? $"-{item.TotalDiscountAmount:N2}" : null,
                item.Note,
                item.IsReturn ? AppResources.SalesView_Return : null,
                item.IsGift ? AppResources.SalesView_Gift : null
            };
            // Null and empty parts are dropped, so a plain line shows only the quantity and price.
            return string.Join(", ", parts.Where(p => !string.IsNullOrEmpty(p)));
        }
    }
}
