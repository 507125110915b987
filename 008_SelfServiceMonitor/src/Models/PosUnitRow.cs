using System.Linq;
using SurveillanceService.Contract.Surveillance;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SelfServiceMonitor.Models
{
    /// <summary>
    /// One POS lane in the monitor grid. So far it holds only the state the converters read; the
    /// grid's constructors, request handling and commands are still to come.
    /// </summary>
    public class PosUnitRow : ObservableObject
    {
        private int _posNumber;
        private PosUnitStatus _status;
        private int _numberOfItems;
        private decimal _saleTotal;

        public int PosNumber
        {
            get => _posNumber;
            set => SetProperty(ref _posNumber, value);
        }

        public PosUnitStatus Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        public int NumberOfItems
        {
            get => _numberOfItems;
            set => SetProperty(ref _numberOfItems, value);
        }

        public decimal SaleTotal
        {
            get => _saleTotal;
            set => SetProperty(ref _saleTotal, value);
        }

        /// <summary>
        /// One button per open control request of the lane, oldest first.
        /// </summary>
        public ObservableRangeCollection<SurveillanceControlButton> SurveillanceControls { get; } = new ObservableRangeCollection<SurveillanceControlButton>();

        public bool HasRequests() => SurveillanceControls.Any();

        public SurveillanceRequest GetFirstRequest() => SurveillanceControls.FirstOrDefault()?.Request;
    }
}
