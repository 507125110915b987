/*
 * Enumerates payment methods a receipt payment can carry; Unspecified is first, so it is the
 * enum's default value.
 */
namespace SelfServiceMonitorBackend.Contracts.SalesHistoryApi
{
    public enum PaymentType
    {
        Unspecified,
        Cash,
        Card,
        GiftCard,
        Coupon,
        Check,
        Finance,
        CreditNote,
        Klarna,
        MobilePay,
        GltAera,
        Collector,
        ResursBank,
        Swish,
        Vipps,
        InstaBank,
        Svea
    }
}
