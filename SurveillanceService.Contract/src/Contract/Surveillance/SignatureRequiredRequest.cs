/*
 * Request details carrying a reason text that starts empty rather than null.
 */
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class SignatureRequiredRequest : SurveillanceRequestDetails
{
    public string Reason { get; set; } = string.Empty;
}
