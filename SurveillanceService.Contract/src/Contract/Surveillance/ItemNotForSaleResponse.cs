/*
 * Response details with one required flag recording whether the customer was assisted.
 */
using System.ComponentModel.DataAnnotations;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class ItemNotForSaleResponse : SurveillanceResponseDetails
{
    [Required]
    public bool CustomerAssisted { get; set; }
}
