/*
 * Shows one request's answer buttons in a bottom sheet and closes it when the request's button
 * leaves the lane. SetControl copies the control's texts, member number, items and actions, adds a
 * Cancel button, and subscribes to the row's button collection. OnControlsChanged runs on every
 * change to that collection. Once the request is no longer open or pending, it unsubscribes and
 * pops the sheet.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using AsyncAwaitBestPractices;
using Mobile.Xamarin.Infrastructure;
using Mobile.Xamarin.Interfaces;
using Mobile.Xamarin.Models;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.Resources;
using SurveillanceService.Contract.ReceiptApi;
using SurveillanceService.Contract.Surveillance;
using Xamarin.Forms;

namespace SelfServiceMonitor.PageModels
{
    /// <summary>
    /// The answers to one request of a lane. The sheet closes itself when the request is answered
    /// elsewhere (another monitor) or withdrawn.
    /// </summary>
    public class BottomSheetControlActionPageModel : BottomSheetBasePageModel
    {
        private PosUnitRow _posUnit;
        private SurveillanceRequest _request;

        public BottomSheetControlActionPageModel(ICurrentAppService appService, IDeviceService deviceService) : base(appService, deviceService)
        {
        }

        public string Header { get; private set; }

        public string MemberNumber { get; private set; }

        public bool ShowMemberNumber => !string.IsNullOrEmpty(MemberNumber);

        public IEnumerable<ReceiptItem> Items { get; private set; }

        public bool ShowItems => Items != null;

        public List<ButtonModel> ControlActions { get; private set; } = new List<ButtonModel>();

        public void SetControl(PosUnitRow posUnit, SurveillanceRequest request, SurveillanceControlAction control)
        {
            _posUnit = posUnit;
            _request = request;
            Header = control.Header;
            MessageText = control.MessageText;
            MemberNumber = control.MemberNumber;
            Items = control.Items;
            // Tapping outside does not dismiss the sheet; only an answer button or Cancel closes
            // it.
            CanClickOutside = false;
            // Cancel is always the last button, after the control's own actions.
            ControlActions = control.ControlActions
                .Append(new ButtonModel(new Command(() => CoreMethods.PopBottomSheetPageModel().SafeFireAndForget())) { Text = AppResources.Cancel })
                .ToList();
            // The handler removes itself only when the request is gone.
            posUnit.SurveillanceControls.CollectionChanged += OnControlsChanged;
        }

        private void OnControlsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The request is still open, or still the pending sale-finished request, so the sheet
            // stays.
            if (_posUnit.HasRequestWithMatchingCorrelationId(_request.Header?.CorrelationId))
            {
                return;
            }

            _posUnit.SurveillanceControls.CollectionChanged -= OnControlsChanged;
            // The pop happens only while this sheet is still on the bottom-sheet stack.
            if (CoreMethods.BottomSheetNavigation.Stack.Contains(this))
            {
                CoreMethods.PopBottomSheetPageModel().SafeFireAndForget();
            }
        }
    }
}
