namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// A package of items on a transaction, with its own direction so a package can count as a sale
    /// or a return.
    /// </summary>
    public class PackageInfo
    {
        public string PackageID { get; set; }

        /// <summary>
        /// Specifies package direction (sales or return, i.e. platus or minus from the Transaction NetAmount totals)
        /// </summary>
        public Direction Direction { get; set; }

        /// <summary>
        /// Original price of the packages before discounts was applied. MAY be 0 is the package contained "free" items.
        /// </summary>
        public decimal OriginalFaceAmount { get; set; }

        /// <summary>
        /// Final price after discounts has been applied and before VAT has been added
        /// </summary>
        public decimal NetAmount { get; set; }

        /// <summary>
        /// Plain int, so a package with no quantity given reads as zero.
        /// </summary>
        public int Quantity { get; set; }

        public decimal NetCost { get; set; }
    }
}
