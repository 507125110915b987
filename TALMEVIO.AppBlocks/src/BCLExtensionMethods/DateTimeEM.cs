/*
 * Returns the whole minutes until a time, rounded down, and 0 for any time already past.
 */
using System;

namespace TALMEVIO.AppBlocks.BCLExtensionMethods
{
    public static class DateTimeEM
    {
        public static int GetMinutesFromNow(this DateTime dateTime)
        {
            var x = dateTime - DateTime.Now;
            return Math.Max(0, (int)Math.Floor(x.TotalMinutes));
        }

    }
}
