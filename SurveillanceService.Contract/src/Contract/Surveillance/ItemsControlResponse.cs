/*
 * Response details with one required flag telling whether the control was confirmed.
 */
using System.ComponentModel.DataAnnotations;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class ItemsControlResponse : SurveillanceResponseDetails
{
    [Required]
    public bool Confirmed { get; set; }
}
