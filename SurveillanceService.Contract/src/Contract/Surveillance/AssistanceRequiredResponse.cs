/*
 * Holds one required flag recording whether the customer was assisted; every other field comes
 * from the shared response details base.
 */
using System.ComponentModel.DataAnnotations;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

/// <summary>
/// Response message on <see cref="AssistanceRequiredRequest"/>.
/// </summary>
public class AssistanceRequiredResponse : SurveillanceResponseDetails
{
    [Required]
    public bool CustomerAssisted { get; set; }
}
