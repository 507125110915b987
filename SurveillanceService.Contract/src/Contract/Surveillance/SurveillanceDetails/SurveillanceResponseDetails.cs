/*
 * Empty abstract base; DetailsAs<T> on SurveillanceResponse accepts only types derived from it.
 */
namespace SurveillanceService.Contract.Surveillance.SurveillanceDetails
{
    public abstract class SurveillanceResponseDetails
    {
    }
}
