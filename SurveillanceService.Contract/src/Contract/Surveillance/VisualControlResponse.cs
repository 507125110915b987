/*
 * Response details with a required confirmation flag and an optional ManualRegister flag, which is
 * false whenever the sender leaves it out.
 */
using System.ComponentModel.DataAnnotations;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class VisualControlResponse : SurveillanceResponseDetails
{
    /// <summary>
    /// Staff selected <b>register manually</b>.
    /// </summary>
    public bool ManualRegister { get; set; }

    [Required]
    public bool Confirmed { get; set; }
}
