/*
 * Orders PosUnitGroup items by Key using an ordinal, case-insensitive comparison. A null group or
 * null key sorts before any non-null key.
 */
using System;
using System.Collections.Generic;
using SelfServiceMonitor.Models;

namespace SelfServiceMonitor.Helpers
{
    public class PosUnitGroupComparer : IComparer<PosUnitGroup>
    {
        public int Compare(PosUnitGroup? x, PosUnitGroup? y)
        {
            return String.Compare(x?.Key, y?.Key, StringComparison.OrdinalIgnoreCase);
        }
    }
}
