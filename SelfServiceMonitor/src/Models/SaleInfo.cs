/*
 * Holds the bindable state of one sale: receipt, boarding pass and flight data, sealing
 * requirement, member number, item count and total, plus a derived average per item. Setters go
 * through SetProperty so bound views receive change notifications.
 */
using Newtonsoft.Json;
using SelfServiceMonitor.Models.PosApi;
using Xamarin.CommunityToolkit.ObjectModel;
using SurveillanceService.Contract.POS;

namespace SelfServiceMonitor.Models
{
    public class SaleInfo : ObservableObject
    {
        private Receipt _receipt;
        private BoardingPassAndFlightInfo _boardingPassAndFlightInfo;
        private bool? _isSealingRequired;
        private string _memberNumber;
        private int _numberOfItems;
        private decimal _saleTotal;

        public Receipt Receipt
        {
            get => _receipt;
            set => SetProperty(ref _receipt, value);
        }

        public BoardingPassAndFlightInfo BoardingPassAndFlightInfo
        {
            get => _boardingPassAndFlightInfo;
            set => SetProperty(ref _boardingPassAndFlightInfo, value);
        }

        public bool? IsSealingRequired
        {
            get => _isSealingRequired;
            set => SetProperty(ref _isSealingRequired, value);
        }

        public string MemberNumber
        {
            get => _memberNumber;
            set => SetProperty(ref _memberNumber, value);
        }

        public int NumberOfItems
        {
            get => _numberOfItems;
            set
            {
                SetProperty(ref _numberOfItems, value);
                // Average has no backing field, so each of its inputs raises Average's
                // notification itself, even when the new value equals the old one.
                OnPropertyChanged(nameof(Average));
            }
        }

        public decimal SaleTotal
        {
            get => _saleTotal;
            set
            {
                SetProperty(ref _saleTotal, value);
                OnPropertyChanged(nameof(Average));
            }
        }

        public decimal Average
        {
            get
            {
                // Zero items returns 0 instead of throwing DivideByZeroException; otherwise, for
                // example, a SaleTotal of 30 with 4 items gives 7.5.
                if (NumberOfItems == 0)
                {
                    return decimal.Zero;
                }
                return SaleTotal / NumberOfItems;
            }
        }

        /// <summary>
        /// This is a plain auto-property, so changing it raises no change notification.
        /// </summary>
        public string CurrencyText { get; set; }
    }
}
