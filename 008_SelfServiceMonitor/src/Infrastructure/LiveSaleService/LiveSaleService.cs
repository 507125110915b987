using Mobile.Xamarin.FreshMvvm.CoreMethods;
using SelfServiceMonitor.Infrastructure.PosLogService;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.Models.PosApi;
using SelfServiceMonitor.PageModels;
using SelfServiceMonitor.Services.SurvellianceService;
using SurveillanceService.Contract.Surveillance;
using System;
using System.Threading.Tasks;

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
        public LiveSaleService(ISurvellianceServiceClient surveillanceServiceClient, PosUnitRow posUnit, ICustomPageModelCoreMethods coreMethods)
        {
            _surveillanceServiceClient = surveillanceServiceClient;
            _posUnit = posUnit;
            _coreMethods = coreMethods;
        }

        public async Task StartViewingLiveSale()
        {
            await _surveillanceServiceClient.SendStartLiveSaleRequest(new SurveillanceService.Contract.Common.PosUnit
            {
                PosNumber = _posUnit.PosNumber,
                PosName = _posUnit.PosName,
                GroupName = _posUnit.GroupName,
                StoreNumber = _posUnit.StoreNumber
            });

            // Handlers are added on every start, and the stop call does not remove them.
            _surveillanceServiceClient.AddPosStatusHandler((SurveillancePosStatus posStatus) =>
            {
                UpdateReceipt(posStatus);
            });
            _surveillanceServiceClient.AddRequestHandler(async (SurveillanceRequest request) =>
            {
                // Only a timeout for this till's number closes the view. Requests for other tills
                // are ignored.
                if (request.PosUnit.PosNumber == _posUnit.PosNumber && request.SurveillanceType == SurveillanceType.InactivityTimeout)
                    await _coreMethods.PopPageModel(false, true);
            });

        }

        public async Task StopViewingLiveSale()
        {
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
            if (posStatus.PosLog != null)
                ParsePosLogAndSetReceipt(posStatus.PosLog);
        }

        private void ParsePosLogAndSetReceipt(byte[] posStatusPosLog)
        {
            Receipt posStatusReceipt = PosLogService.PosLogService.PosLogToReceipt(PosLogService.PosLogService.UnzipToString(posStatusPosLog));

            _posUnit.CurrentReceipt = posStatusReceipt;
        }
    }
}
