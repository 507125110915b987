/*
 * Request details with no fields; the type itself identifies the case.
 */
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class QuotaExceededRequest : SurveillanceRequestDetails
{
}
