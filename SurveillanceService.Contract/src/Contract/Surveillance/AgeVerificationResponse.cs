/*
 * Age-check answer details: the verified age, limited to 0 through 150 by validation, its age
 * type, a confirmation flag, and performed-info text that starts empty rather than null.
 */
using System.ComponentModel.DataAnnotations;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class AgeVerificationResponse : SurveillanceResponseDetails
{
    [Required]
    [Range(0, 150)]
    public int VerifiedAge { get; set; }

    [Required]
    public AgeType AgeType { get; set; }

    [Required]
    public bool Confirmed { get; set; }

    [Required]
    public string AgeVerificationPerformedInfo { get; set; } = string.Empty;
}
