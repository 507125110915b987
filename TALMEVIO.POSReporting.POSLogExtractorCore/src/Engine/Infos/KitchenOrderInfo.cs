/*
 * Holds one integer kitchen order number, which defaults to zero.
 */
namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos
{
    public class KitchenOrderInfo
    {
        public int KitchenOrderNumber { get; set; }
    }
}
