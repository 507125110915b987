/*
 * Two shipment states. Unsent is first, so default(ShipmentStatus) is Unsent.
 */
namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    public enum ShipmentStatus
    {
        Unsent, Sent
    }
}
