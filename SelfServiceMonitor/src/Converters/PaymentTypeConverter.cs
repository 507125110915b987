/*
 * Turns a PaymentType value into its localized display text from AppResources for one-way
 * Xamarin.Forms bindings. Anything that is not a PaymentType, and any enum value without its own
 * arm, falls back to the unspecified text.
 */
using System.Globalization;
using Xamarin.Forms;
using SelfServiceMonitor.Resources;   // Importera namespace för AppResources
using SelfServiceMonitorBackend.Contracts.SalesHistoryApi;

namespace SelfServiceMonitor.Converters;

public class PaymentTypeConverter : IValueConverter
{
    public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
    {
        // A null or any other object bound here shows the unspecified text instead of throwing.
        if (value is not PaymentType paymentType)
        {
            return AppResources.Payment_Unspecified;
        }

        // The discard arm catches values cast from numbers outside the named members, e.g.
        // (PaymentType)999, so they also show the unspecified text.
        return paymentType switch
        {
            PaymentType.Unspecified => AppResources.Payment_Unspecified,
            PaymentType.Cash => AppResources.Payment_Cash,
            PaymentType.Card => AppResources.Payment_Card,
            PaymentType.GiftCard => AppResources.Payment_GiftCard,
            PaymentType.Coupon => AppResources.Payment_Coupon,
            PaymentType.Check => AppResources.Payment_Check,
            PaymentType.Finance => AppResources.Payment_Finance,
            PaymentType.CreditNote => AppResources.Payment_CreditNote,
            PaymentType.Klarna => AppResources.Payment_Klarna,
            PaymentType.MobilePay => AppResources.Payment_MobilePay,
            PaymentType.GltAera => AppResources.Payment_GltAera,
            PaymentType.Collector => AppResources.Payment_Collector,
            PaymentType.ResursBank => AppResources.Payment_ResursBank,
            PaymentType.Swish => AppResources.Payment_Swish,
            PaymentType.Vipps => AppResources.Payment_Vipps,
            PaymentType.InstaBank => AppResources.Payment_InstaBank,
            PaymentType.Svea => AppResources.Payment_Svea,
            _ => AppResources.Payment_Unspecified
        };
    }

    /// <summary>
    /// Only one-way use is possible: any attempt to write back from the view throws
    /// NotSupportedException.
    /// </summary>
    public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
    {
        throw new System.NotSupportedException("Convert back is not supported for PaymentTypeConverter");
    }
}
