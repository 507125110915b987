using Mobile.Xamarin.FreshMvvm.CoreMethods;
using SelfServiceMonitor.Infrastructure.PosLogService;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.Models.PosApi;
using SelfServiceMonitor.PageModels;
using SelfServiceMonitor.Services.SurvellianceService;
using SurveillanceService.Contract.Surveillance;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SelfServiceMonitor.Infrastructure.LiveSaleService
{
    /// <summary>
    /// Follows the live sale of one till. It updates that till's current receipt from status
    /// messages and leaves the page when the till reports an inactivity timeout.
    /// </summary>
    public class LiveSaleService : ILiveSaleService
    {
        private ISurvellianceServiceClient _surveillanceServiceClient;
        private ICustomPageModelCoreMethods _coreMethods;

        private PosUnitRow _posUnit { get; set; }
        private bool _viewing;
        private bool _handlersAdded;

        /// <summary>
        /// Called on the main thread when a status could not be read into a receipt.
        /// </summary>
        public Action<Exception> OnPosLogError { get; set; }

        public PosUnitRow ObservedPosUnit => _viewing ? _posUnit : null;

        /// <summary>
        /// Closes the view on the till's inactivity timeout; by default the page is popped.
        /// </summary>
        public Func<Task> CloseView { get; set; }

        public LiveSaleService(ISurvellianceServiceClient surveillanceServiceClient, PosUnitRow posUnit, ICustomPageModelCoreMethods coreMethods)
        {
            _surveillanceServiceClient = surveillanceServiceClient;
            _posUnit = posUnit;
            _coreMethods = coreMethods;
        }

        public async Task StartViewingLiveSale()
        {
            _viewing = true;
            await _surveillanceServiceClient.SendStartLiveSaleRequest(new SurveillanceService.Contract.Common.PosUnit
            {
                PosNumber = _posUnit.PosNumber,
                PosName = _posUnit.PosName,
                GroupName = _posUnit.GroupName,
                StoreNumber = _posUnit.StoreNumber
            });

            // The client cannot remove handlers: they are added once, and do nothing once stopped.
            if (_handlersAdded)
                return;
            _handlersAdded = true;
            _surveillanceServiceClient.AddPosStatusHandler((SurveillancePosStatus posStatus) =>
            {
                // Only this till's status is its receipt.
                if (_viewing && posStatus.PosUnit?.PosNumber == _posUnit.PosNumber)
                    Device.BeginInvokeOnMainThread(() => UpdateReceipt(posStatus));
            });
            _surveillanceServiceClient.AddRequestHandler((SurveillanceRequest request) =>
            {
                // Only a timeout for this till's number closes the view. Requests for other tills
                // are ignored.
                if (_viewing && request.PosUnit.PosNumber == _posUnit.PosNumber && request.SurveillanceType == SurveillanceType.InactivityTimeout)
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (_viewing)
                            await (CloseView?.Invoke() ?? _coreMethods.PopPageModel(false, true));
                    });
                return Task.CompletedTask;
            });

        }

        public async Task StopViewingLiveSale()
        {
            _viewing = false;
            await _surveillanceServiceClient.SendStopLiveSaleRequest(new SurveillanceService.Contract.Common.PosUnit
            {
                PosNumber = _posUnit.PosNumber,
                PosName = _posUnit.PosName,
                GroupName = _posUnit.GroupName,
                StoreNumber = _posUnit.StoreNumber
            });
        }

        private void UpdateReceipt(SurveillancePosStatus posStatus)
        {
            // A status without a sales log leaves the current receipt as it is.
            // A log that cannot be read leaves it too, and is reported.
            if (posStatus.PosLog != null)
            {
                try
                {
                    ParsePosLogAndSetReceipt(posStatus.PosLog);
                }
                catch (Exception e)
                {
                    OnPosLogError?.Invoke(e);
                }
            }
        }

        private void ParsePosLogAndSetReceipt(byte[] posStatusPosLog)
        {
            Receipt posStatusReceipt = PosLogService.PosLogService.PosLogToReceipt(PosLogService.PosLogService.UnzipToString(posStatusPosLog));

            _posUnit.CurrentReceipt = posStatusReceipt;
        }
    }
}
