/*
 * Builds control buttons for a POS unit row: an initial observable set, and the button matching a
 * given surveillance request.
 */
using SelfServiceMonitor.Models;
using SurveillanceService.Contract.Surveillance;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SelfServiceMonitor.Controls
{
    public interface ISurveillanceControlActionsBuilder
    {
        ObservableRangeCollection<SurveillanceControlButton> CreateInitialControlActionsForPosUnit(PosUnitRow posUnitRow);
        SurveillanceControlButton GetControlButtonForRequest(PosUnitRow posUnitRow, SurveillanceRequest request);
    }
}
