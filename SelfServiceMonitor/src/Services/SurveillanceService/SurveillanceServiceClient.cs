using System.Collections.Generic;
using SurveillanceService.Contract.Surveillance;

namespace SelfServiceMonitor.Services.SurveillanceService;

/// <summary>
/// Type sets the warning converters read. The client itself is
/// SurvellianceService.SurvellianceServiceClient, which serves this namespace's
/// ISurveillanceServiceClient too.
/// </summary>
public static class SurveillanceServiceClient
{
    /// <summary>
    /// Age-check warnings; they share the camera-warning icon.
    /// </summary>
    public static readonly HashSet<SurveillanceType> SurveillanceTypesThatAreCameraWarnings = new()
    {
        SurveillanceType.MinAge,
        SurveillanceType.MinAgeOverride
    };

    /// <summary>
    /// Every warning type: the camera warnings plus visual inspection.
    /// </summary>
    public static readonly HashSet<SurveillanceType> SurveillanceTypesThatAreWarnings = new()
    {
        SurveillanceType.VisualInspection,
        SurveillanceType.MinAge,
        SurveillanceType.MinAgeOverride
    };
}
