/*
 * Lists tender kinds; Unknown is 0, so an unset value defaults to Unknown.
 */
namespace SurveillanceService.Contract.POS
{
    public enum TenderType
    {
        Unknown,
        Cash,
        CreditDebit,
        ECreditDebit,
        Check,
        Credit,
        GiftCard,
        CreditNote,
        Finance,
        Coupon
    }
}
