/*
 * Response details with one optional Cancelled flag, which stays false unless it is set.
 */
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class ReceivingAssistanceResponse : SurveillanceResponseDetails
{
    public bool Cancelled { get; set; }
}
