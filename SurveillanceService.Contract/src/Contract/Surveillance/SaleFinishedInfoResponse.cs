/*
 * Response details carrying a ForceControl value of type PosForceControlType, which is not marked
 * required.
 */
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class SaleFinishedInfoResponse : SurveillanceResponseDetails
{
    public PosForceControlType ForceControl { get; set; }
}
