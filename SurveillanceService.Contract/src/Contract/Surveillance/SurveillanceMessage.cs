using System.ComponentModel.DataAnnotations;
using SurveillanceService.Contract.Common;

namespace SurveillanceService.Contract.Surveillance;

/// <summary>
/// This class provides a basic structure for surveillance messages.
/// </summary>
public abstract class SurveillanceMessage
{
    /// <summary>
    /// Subclasses may replace this, but it is never null after construction.
    /// </summary>
    [Required]
    public SignalRMessageHeader Header { get; set; }

    [Required]
    public PosUnit PosUnit { get; set; }

    /// <summary>
    /// Defaults keep Header and PosUnit non-null so Required passes for deserialized or bare
    /// instances.
    /// </summary>
    protected SurveillanceMessage()
    {
        Header = new SignalRMessageHeader();
        PosUnit = new PosUnit();
    }
}
