/*
 * Boolean receipt flags for warranty and deletion; both default to false.
 */
namespace SurveillanceService.Contract.ReceiptApi
{
    public class ReceiptFlags
    {
        public bool HasWarranty { get; set; }
        public bool IsDeleted { get; set; }
    }
}
