/*
 * A bottom sheet with a header and a list of buttons, each running its own command; the footer
 * stays hidden.
 */
using Mobile.Xamarin.Controls.BottomSheet;
using Mobile.Xamarin.Infrastructure;
using Mobile.Xamarin.Interfaces;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SelfServiceMonitor.PageModels
{
    /// <summary>
    /// A sheet of buttons, each running its own command.
    /// </summary>
    public class BottomSheetActionsPageModel : BottomSheetBasePageModel
    {
        public BottomSheetActionsPageModel(ICurrentAppService appService, IDeviceService deviceService) : base(appService, deviceService)
        {
        }

        public string Header { get; set; }

        public ObservableRangeCollection<BottomSheetButtonModel> BottomSheetItems { get; set; }

        /// <summary>
        /// This is always false, so the sheet has no footer buttons.
        /// </summary>
        public bool IsFooterVisible => false;
    }
}
