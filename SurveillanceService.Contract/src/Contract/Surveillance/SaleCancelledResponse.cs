/*
 * Response details with no fields beyond those of the shared base.
 */
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class SaleCancelledResponse : SurveillanceResponseDetails
{
}
