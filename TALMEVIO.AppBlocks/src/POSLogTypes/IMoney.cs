using System;

namespace TALMEVIO.AppBlocks.POSLogTypes
{
    /// <summary>
    /// Each member's description sits on the line after the member rather than above it.
    /// CurrencyCode and Type are plain strings, so nothing here limits them to ISO 4217 codes or
    /// listed money types.
    /// </summary>
    public interface IMoney
    {
        decimal Amount { get; set; }
        // The monetary amount of a transaction or transaction line item.

        String CurrencyCode { get; set; }
        // The ISO 4217 code of the currency or, if the amount is not denominated in a currency, units being used.

        DateTime CurrencyUpdateDate { get; set; }
        // Date of the currency information update from the financial institution or currency management organization.Date and time only, precision to sub seconds.YYYY-MM-DDThh:mm:ss[.sssssssss]432filenameisWithTimezone.xsd

        decimal ExchangeRate { get; set; }
        // The exchange rate between baseline or original currency and local currency if the data is in a local currency.

        decimal OriginalFaceAmount { get; set; }
        // The monetary amount of the payment media transaction initially displayed to the user, exclusive of post-user- interface adjustments, such as taxes or gratuities.The original face amount of a receipt or invoice.Used toify the basis of changes to the transaction total in the reconciliation process

        decimal ServiceCharge { get; set; }
        // The monetary amount of the service charge incurred as part of the transaction. Examples might be currency conversion service charges or other fees.

        String Type { get; set; }
        //36 enumeration value MoneyTypes.com.epson.pos.types.46 Type or use of money represented by the Money object. Recommended values are included in T_MoneyTypes
    }
}
