/*
 * Runs a binary search over an ObservableCollection that must already be sorted by the given
 * comparer. It reports either the index of a match, or the index where the item would be inserted
 * to keep that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SelfServiceMonitor.Helpers
{
    public static class CollectionHelper
    {
        public static bool FindIndex<T>(this ObservableCollection<T> list, T item, IComparer<T> comparer, out int index)
        {
            var lowerBound = 0;
            var upperBound = list.Count - 1;

            while (lowerBound <= upperBound)
            {
                // Math.Round uses banker's rounding, so 0.5 gives 0 and 1.5 gives 2. Either way,
                // mid stays between the two bounds.
                var mid = (int)Math.Round((lowerBound + upperBound) / 2d);
                var comparison = comparer.Compare(list[mid], item);

                if (comparison < 0)
                    lowerBound = mid + 1;
                else if (comparison > 0)
                    upperBound = mid - 1;
                else
                {
                    index = mid;
                    return true;
                }
            }

            // This is the insertion point. For keys A, C, E and item D: mid 1 raises lower to 2,
            // then mid 2 drops upper to 1, giving index 2. An empty list gives 0.
            index = lowerBound;
            return false;
        }
    }
}
