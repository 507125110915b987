using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

/// <summary>
/// POS will not send Request to Pos in Idle more that specified amount of time.
/// </summary>
public class SaleInactiveRequest : SurveillanceRequestDetails
{
}
