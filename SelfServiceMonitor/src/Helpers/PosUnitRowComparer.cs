/*
 * Orders PosUnitRow values by GroupName, ignoring case, so rows with equal group names compare
 * equal.
 */
using System;
using System.Collections.Generic;
using SelfServiceMonitor.Models;

namespace SelfServiceMonitor.Helpers
{
    public class PosUnitRowComparer : IComparer<PosUnitRow>
    {
        public int Compare(PosUnitRow x, PosUnitRow y)
        {
            // Ordinal comparison ignores culture; a null GroupName sorts first.
            return string.Compare(x.GroupName,y.GroupName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
