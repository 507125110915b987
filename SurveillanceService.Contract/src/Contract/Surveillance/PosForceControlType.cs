/*
 * Degree of forced control at a POS; None is 0 and the default.
 */
namespace SurveillanceService.Contract.Surveillance
{
    public enum PosForceControlType
    {
        None,
        FullControl,
        PartialControl
    }
}
