/*
 * Pairs a decimal amount with the unit it is measured in.
 */
namespace SurveillanceService.Contract.Common
{
    public class ItemQuantity
    {
        public decimal Quantity { get; set; }
        public UnitOfMeasure UnitOfMeasure { get; set; }
    }
}
