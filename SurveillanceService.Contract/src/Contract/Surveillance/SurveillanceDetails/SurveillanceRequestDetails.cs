/*
 * Empty abstract base for surveillance request detail classes.
 */
namespace SurveillanceService.Contract.Surveillance.SurveillanceDetails
{
    public abstract class SurveillanceRequestDetails
    {
    }
}
