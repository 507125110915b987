/*
 * Three-letter currency codes; with no explicit values, each member's number is its position, from
 * AUD as 0 to ZAR as 24.
 */
namespace SurveillanceService.Contract.Common
{
    public enum CurrencyCode
    {
        AUD,
        CAD,
        CHF,
        CNY,
        CYP,
        CZK,
        DKK,
        EEK,
        EUR,
        FIM,
        GBP,
        HKD,
        HUF,
        INR,
        ISK,
        ITL,
        JPY,
        NOK,
        NZD,
        RUR,
        SEK,
        SGD,
        THB,
        USD,
        ZAR
    }
}
