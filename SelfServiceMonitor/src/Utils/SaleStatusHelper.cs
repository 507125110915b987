using SelfServiceMonitor.Models;
using System.Collections.Generic;
namespace SelfServiceMonitor.Utils
{
    /// <summary>
    /// Class holding a hashset containing transient sale statuses.
    /// </summary>
    public static class SaleStatusHelper
    {
		/// <summary>
		/// Holds the list of transient sale statuses.
		/// </summary>
		public static readonly HashSet<PosUnitStatus> SaleStatuses = new HashSet<PosUnitStatus>
		{
			PosUnitStatus.Active,
			PosUnitStatus.SaleFinished,
			PosUnitStatus.SaleCancelled,
			PosUnitStatus.SaleInactive
        };
    }
}
