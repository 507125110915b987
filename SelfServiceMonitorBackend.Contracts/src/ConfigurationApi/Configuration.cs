/*
 * Holds monitor settings: a sale-history switch and POS unit placements keyed by int.
 */
using System.Collections.Generic;

namespace SelfServiceMonitorBackend.Contracts.ConfigurationApi
{
   public class Configuration
   {
      public bool IsSaleHistoryEnabled { get; set; }
      public Dictionary<int, PosUnitPlacement> PosUnitsLayout { get; set; }
   }
}
