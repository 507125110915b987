/*
 * Names the payment terminal integrations a POS can use; None is the first member, so a defaulted
 * value reads None.
 */
namespace SurveillanceService.Contract.POS
{
    public enum PayTerminalType
    {
        None,
        Bopos,
        Baxi,
        SteriaPay,
        SpectraCard2,
        SpectraCard3,
        Sagem,
        Zaci,
        CashChanger,
        MultiTrade,
        PosPay,
        BaxiDotNet,
        PayLink,
        Mcash,
        MobilePay,
        NonIntegrated,
        Klarna,
        KlarnaCheckout,
        GltAera,
        Swish,
        Collector,
        ResursBank,
        AeviXPay,
        Vim,
        ResursBankFinance,
        Aera,
        Vipps,
        Instabank,
        Psdk,
        SoftPay,
        Svea,
        Adyen,
        /// <summary>
        /// Members take implicit values from 0 upward, so inserting one anywhere but the end shifts
        /// the numbers of all later members.
        /// </summary>
        Walley,
    }
}
