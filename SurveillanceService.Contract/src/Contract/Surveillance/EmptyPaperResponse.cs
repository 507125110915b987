/*
 * Response details with one required flag telling whether the paper was refilled.
 */
using System.ComponentModel.DataAnnotations;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class EmptyPaperResponse : SurveillanceResponseDetails
{
    [Required]
    public bool PaperRefilled { get; set; }
}
