using System.Windows.Input;
using Mobile.Xamarin.Infrastructure;
using Mobile.Xamarin.Interfaces;

namespace SelfServiceMonitor.PageModels
{
    /// <summary>
    /// A sheet that only informs; its one button confirms it was read.
    /// </summary>
    public class BottomSheetInfoPageModel : BottomSheetBasePageModel
    {
        public BottomSheetInfoPageModel(ICurrentAppService appService, IDeviceService deviceService) : base(appService, deviceService)
        {
        }

        public string Header { get; set; }

        public string ConfirmActionText { get; set; }

        public ICommand ConfirmActionCommand { get; set; }
    }
}
