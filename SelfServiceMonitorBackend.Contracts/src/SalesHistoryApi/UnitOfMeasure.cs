/*
 * Enumerates measurement units, with Piece first and therefore the enum's default.
 */
namespace SelfServiceMonitorBackend.Contracts.SalesHistoryApi
{
   public enum UnitOfMeasure
   {
      Piece,
      Kilogram,
      Liter,
      Gram,
      Meter,
      Meter2,
      Hour,
   }
}
