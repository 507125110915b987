/*
 * Pairs a recipient identifier with an optional gift card recipient ID type.
 */
namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos
{
    public class Receipient
    {
        public string ReceiptientId { get; set; }
        public GiftCardRecipientIdType? GiftCardRecipientIdType { get; set; }
    }
}
