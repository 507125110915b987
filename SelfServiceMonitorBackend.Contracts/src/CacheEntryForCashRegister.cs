/*
 * Carries a point-of-sale unit's number, name and group as one cache entry.
 */
namespace SelfServiceMonitorBackend.Contracts
{
   public class CacheEntryForCashRegister
   {
      public int PosNumber { get; set; }
      public string PosName { get; set; }
      public string PosGroup { get; set; }
   }
}
