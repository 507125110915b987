using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

/// <summary>
/// Response message on <see cref="SaleStartedRequest"/>.
/// </summary>
public class SaleStartedResponse : SurveillanceResponseDetails
{
    /// <summary>
    /// Not Required; absent reads as false.
    /// </summary>
    public bool Confirmed { get; set; }
}
