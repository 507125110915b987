/*
 * Links a transaction to a project; InvoicePlanLineID is nullable and stays null when unset.
 */
namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public class Project
    {
        public string ProjectNumber { get; set; }

        public bool IsFixedPriceProject { get; set; }

        public int? InvoicePlanLineID { get; set; }
    }
}
