using Mobile.Xamarin.Infrastructure;
using Mobile.Xamarin.Interfaces;
using SelfServiceMonitor.Models;

namespace SelfServiceMonitor.PageModels
{
    /// <summary>
    /// The sheet of a tapped lane: its sale when it ended, and one button per open request plus the
    /// lane's own actions.
    /// </summary>
    public class BottomSheetPosUnitPageModel : BottomSheetBasePageModel
    {
        public BottomSheetPosUnitPageModel(ICurrentAppService appService, IDeviceService deviceService) : base(appService, deviceService)
        {
        }

        public PosUnitRow PosUnit { get; private set; }

        public string Header => PosUnit?.PosName ?? PosUnit?.PosNumber.ToString();

        public override void Init(object initData)
        {
            base.Init(initData);
            PosUnit = initData as PosUnitRow;
        }
    }
}
