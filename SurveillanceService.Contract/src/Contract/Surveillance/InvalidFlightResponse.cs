/*
 * Response details with one required Assisted flag recording whether help was given.
 */
using System.ComponentModel.DataAnnotations;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class InvalidFlightResponse : SurveillanceResponseDetails
{
    [Required]
    public bool Assisted { get; set; }
}
