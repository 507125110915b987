/*
 * Request details with a single Increase flag, false when the sender omits it.
 */
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class IncreaseRandomControlFrequencyRequest : SurveillanceRequestDetails
{
    public bool Increase { get; set; }
}
