using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SelfServiceMonitor.Helpers.CollectionHelper
{
    /// <summary>
    /// Provides extension methods for collection types that support thread synchronization.
    /// </summary>
    public static class CollectionHelper
    {
        /// <summary>
        /// Returns a copy of the collection based on its <see cref="ICollection{T}"/> contents.
        /// </summary>
        public static ICollection<T> LockCopy<T>(this ICollection<T> list)
        {
            // Callers can enumerate the copy without holding the lock.
            lock (list)
                return new List<T>(list);
        }

        /// <summary>
        /// Adds a object to the collection based on <see cref="ICollection{T}"/>.
        /// </summary>
        public static void LockAdd<T>(this ICollection<T> list, T item)
        {
            lock (list)
                list.Add(item);
        }

        /// <summary>
        /// Max and First throw on an empty collection, and the exception leaves the lock.
        /// </summary>
        public static DateTimeOffset LockMax<T>(this ICollection<T> list, Func<T, DateTimeOffset> func)
        {
            lock (list)
                return list.Max(func);
        }

        public static T LockFirst<T>(this ICollection<T> list, Func<T, bool> func)
        {
            lock (list)
                return list.First(func);
        }

        public static T LockFirst<T>(this ICollection<T> list)
        {
            lock (list)
                return list.First();
        }

        public static bool LockAny<T>(this ICollection<T> list, Func<T, bool> func)
        {
            lock (list)
                return list.Any(func);
        }

        public static bool LockAny<T>(this ICollection<T> list)
        {
            lock (list)
                return list.Any();
        }

        public static IEnumerable<T> LockWhere<T>(this ICollection<T> list, Func<T, bool> func)
        {
            // Where is materialized inside the lock, so the predicate runs while the lock is held.
            lock (list)
                return list.Where(func).ToList();
        }

        /// <summary>
        /// Binary search over a list assumed sorted by the same comparer; returns true with the
        /// match's index, or false with the index where the item would be inserted to keep the
        /// order.
        /// </summary>
        public static bool FindIndex<T>(this ObservableCollection<T> list, T item, IComparer<T> comparer, out int index)
        {
            var l = 0;
            var r = list.Count - 1;
            while (l <= r)
            {
                // Midpoint of the current range; with l=0 and r=4 it checks index 2.
                var m = (l + r) / 2;
                var c = comparer.Compare(list[m], item);
                if (c < 0) // Less than
                    l = m + 1;
                else if (c > 0) // Greater than
                    r = m - 1;
                else // Match
                {
                    index = m;
                    return true;
                }
            }
            // After the loop l is the first position whose element compares greater than the item,
            // or Count if none does; an empty list gives 0.
            index = l;
            return false;
        }
    }
}
