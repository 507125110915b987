/*
 * Holds one VAT group of a transaction: its rate, amounts and bonus data are kept as independent
 * values, with no derived totals.
 */
namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public class VatGroup
    {
        public decimal VatPercent { get; set; }

        public decimal VatAmount { get; set; }

        public decimal BonusBase { get; set; }

        public bool HasBonusGroup { get; set; }

        public decimal RewardTaxAmount { get; set; }

        public decimal TaxBase { get; set; }

        public decimal VatSum { get; set; }
    }
}
