/*
 * Turns untyped surveillance messages into contract types. Each method passes the object through
 * ToJsonElement and then ToObject to get the type it returns.
 */
using SurveillanceService.Contract.Surveillance;

namespace SelfServiceMonitor.Converters
{
    public static class SurveillanceMessageParser
    {
        public static SurveillanceRequest ToTypedRequest(object request)
        {
            return request.ToJsonElement().ToObject<SurveillanceRequest>();
        }

        public static SurveillanceResponse ToTypedResponse(object response)
        {
            return response.ToJsonElement().ToObject<SurveillanceResponse>();
        }

        public static SurveillancePosStatus ToTypedStatusMessage(object status)
        {
            return status.ToJsonElement().ToObject<SurveillancePosStatus>();
        }
    }
}
