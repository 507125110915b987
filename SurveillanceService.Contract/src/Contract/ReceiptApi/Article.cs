/*
 * One article as the receipt API describes it: EAN, item number and text, size and color details,
 * and an image.
 */
namespace SurveillanceService.Contract.ReceiptApi
{
    public class Article
    {
        public string? EAN { get; set; }
        
        /// <summary>
        /// ItemNumber and ItemText are non-nullable but have no initializer, so they are null until
        /// set.
        /// </summary>
        public string ItemNumber { get; set; }
        public string ItemText { get; set; }
            
        public string? SizeText { get; set; }
        public string? ColorText { get; set; }
        public string? ColorId { get; set; }
        public string? ColorCode { get; set; }
        
        public string? Image { get; set; }
    }
}
