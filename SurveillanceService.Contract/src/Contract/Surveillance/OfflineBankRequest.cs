/*
 * Request details without fields of their own; the type names the case.
 */
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class OfflineBankRequest : SurveillanceRequestDetails
{
}
