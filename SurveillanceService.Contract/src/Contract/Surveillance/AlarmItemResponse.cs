/*
 * Response details with one required flag telling whether the alarm was removed.
 */
using System.ComponentModel.DataAnnotations;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class AlarmItemResponse : SurveillanceResponseDetails
{
    [Required]
    public bool AlarmRemoved { get; set; }
}
