using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

/// <summary>
/// Response message on <see cref="SaleInactiveRequest"/>.
/// </summary>
public class SaleInactiveResponse : SurveillanceResponseDetails
{
}
