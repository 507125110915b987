/*
 * Response details with one required flag telling whether the quota case was confirmed.
 */
using System.ComponentModel.DataAnnotations;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class QuotaExceededResponse : SurveillanceResponseDetails
{
    [Required]
    public bool Confirmed { get; set; }
}
