/*
 * Response details holding one required flag that tells whether the control was confirmed.
 */
using System.ComponentModel.DataAnnotations;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class ArticleRemovalControlResponse : SurveillanceResponseDetails
{
    [Required]
    public bool Confirmed { get; set; }
}
