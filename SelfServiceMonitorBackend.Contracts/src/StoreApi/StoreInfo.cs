/*
 * Describes a store by its several numbers, names, and active and web-shop flags.
 */
using System;

namespace SelfServiceMonitorBackend.Contracts.StoreApi
{
   public class StoreInfo
   {
      public int? Id { get; set; }
      public int StoreNo { get; set; }
      public int? LocalStoreNo { get; set; }
      public string ExternalNumber { get; set; }
      /// <summary>
      /// Marked obsolete: callers should use the string ExternalNumber rather than this nullable
      /// int.
      /// </summary>
      [Obsolete("Use ExternalNumber instead")]
      public int? ExternalStoreNo { get; set; }
      public string Name { get; set; }
      public string ExternalName { get; set; }
      public bool IsActive { get; set; }
      public bool? IsWebShop { get; set; }
   }
}
