using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

/// <summary>
/// Indicates that there are some problems with flight ticket scanner cable.
/// </summary>
public class AssistanceRequiredRequest : SurveillanceRequestDetails
{
}
