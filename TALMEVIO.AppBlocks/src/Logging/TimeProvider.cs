/*
 * Supplies an ambient, replaceable clock. Current starts as DefaultTimeProvider, which returns
 * local DateTime.Now; it can be swapped for another provider and restored with ResetToDefault.
 * LogShipperInternalLogger stamps its entries from it.
 */
using System;

namespace TALMEVIO.AppBlocks.Logging
{
    public abstract class TimeProvider
    {
        public abstract DateTime Now { get; }

        private static TimeProvider current = DefaultTimeProvider.Instance;

        public static TimeProvider Current
        {
            get
            {
                return current;
            }

            set
            {
                // Rejecting null keeps Current always usable, so callers can read Current.Now
                // without a null check.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                current = value;
            }
        }

        public static void ResetToDefault()
        {
            current = DefaultTimeProvider.Instance;
        }
    }

    class DefaultTimeProvider : TimeProvider
    {
        public static readonly DefaultTimeProvider Instance = new DefaultTimeProvider();

        public override DateTime Now
        {
            get
            {
                return DateTime.Now;
            }
        }
    }

}
