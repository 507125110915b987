/*
 * Fixed strings for logging: Keys holds six property names such as TenantId and CashierNo, and
 * Values holds two placeholder texts, one for a missing store number and one for a login that is
 * not on-prem.
 */
namespace SelfServiceMonitor.Infrastructure.Constants;

public static class LoggerServiceConstants
{
    public static class Keys
    {
        public const string Method = "Method";
        public const string TenantId = "TenantId";
        public const string StoreNumber = "StoreNumber";
        public const string HttpResponseContent = "HttpResponseContent";
        public const string ExceptionMessage = "ExceptionMessage";
        public const string CashierNo = "CashierNo";
    }

    public static class Values
    {
        public const string NoStoreNumber = "No Store Number";
        public const string NotOnPremLogin = "Not OnPrem Login";
    }
}
