/*
 * Helpers that convert raw text fields into enums, booleans, dates, integers and decimals, most of
 * them falling back to a default instead of throwing. They also shape text for output, build an
 * hour-level integer key from a DateTime, write DataRow cells with database null handling, cut
 * overlong decimal fractions and map unit-of-measure names to short codes. The members share no
 * state except one read-only number format, so they can be called in any order.
 */
using System;
using System.Data;
using System.Globalization;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Common
{
    public static class Extensions
    {
        /// <summary>
        /// Built from a new NumberFormatInfo rather than the current culture, so parsing with it
        /// treats a dot as the decimal point wherever the process runs.
        /// </summary>
        private static readonly NumberFormatInfo NumberFormatInfo = new NumberFormatInfo() { CurrencyDecimalSeparator = "." };

        /// <summary>
        /// Turns commas and apostrophes into spaces. A null input throws, because Replace is called
        /// on it.
        /// </summary>
        public static string CleanString(this string input)
        {
            return input.Replace(",", " ").Replace("'", " ");
        }

        public static string ShowIfNotEmpty(this string input, string description)
        {
            if (!string.IsNullOrEmpty(input))
            {
                return "(" + description + ": " + input + ")";
            }
            return string.Empty;
        }

        /// <summary>
        /// Enum.Parse is case-sensitive here, and it throws on null, empty or unknown names.
        /// </summary>
        public static T ToEnum<T>(this string input) where T : struct, IConvertible
        {
            return (T) Enum.Parse(typeof (T), input);
        }

        /// <summary>
        /// Any failure, including a null input, is swallowed and yields the supplied default.
        /// </summary>
        public static T ToEnumWithDefault<T>(this string input, T defaultValue)
            where T : struct, IConvertible
        {
            try
            {
                return (T)Enum.Parse(typeof(T), input);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public static T ToEnumWithDefault<T>(this string input)
            where T : struct, IConvertible
        {
            try
            {
                return (T)Enum.Parse(typeof(T), input);
            }
            catch (Exception)
            {
                // For an enum, default(T) is the member whose value is zero, or plain zero if
                // there is none.
                return default (T);
            }
        }

        public static bool ToBoolWithDefault(this string value, bool defaultValue)
        {
            bool result;
            if (!bool.TryParse(value, out result))
                return defaultValue;
            return result;
        }

        public static DateTime ToDateTimeWithDefault(this string value, DateTime defaultValue)
        {
            DateTime result;
            // TryParse follows the current culture, and a null value also falls back to the
            // default.
            if (!DateTime.TryParse(value, out result))
                return defaultValue;
            return result;
        }

        public static int ToIntWithDefault(this string value, int defaultValue)
        {
            int result;
            if (!int.TryParse(value, out result))
                return defaultValue;
            return result;
        }

        /// <summary>
        /// Throws on null or unparsable text, unlike the WithDefault helpers.
        /// </summary>
        public static decimal ToDecimal(this string value)
        {
            return decimal.Parse(value, NumberFormatInfo);
        }

        public static int ToIntTimeKey(this DateTime dt)
        {
            // Packs the digits as year, two-digit month, day and hour, so keys sort in time order.
            // For example, day 5 at hour 9 adds 500 + 9 = 509 after the year and month parts.
            return (dt.Year * 1000000) + (dt.Month * 10000) + (dt.Day * 100) + dt.Hour;
        }

        public static void SetValue(this DataRow row, string columnName, Object value)
        {
            // A non-null value whose text is exactly "NULL" is stored as a database null as well.
            if (value == null || value.ToString() == "NULL")
            {
                row[columnName] = DBNull.Value;
                return;
            }
            row[columnName] = value;
        }

        public static string TrimDecimals(this string input)
        {
            if (string.IsNullOrEmpty(input)) return input;

            int posIndexDot = -1;

            if (IsDecimal(input))
            {
                posIndexDot = input.IndexOf(".");
                if(posIndexDot > -1)
                {
                    // Keeps the separator and at most 25 characters after it. For example, with
                    // the dot at index 1 and 30 digits after it, Remove(27) leaves "1." plus 25
                    // digits.
                    if (input.Length > (posIndexDot + 26))
                    {
                        return input.Remove(posIndexDot + 26);
                    }
                }

                // Only reached when there is no dot or the dot part was short enough, so the comma
                // is then checked the same way.
                posIndexDot = input.IndexOf(",");

                if (posIndexDot > -1)
                {
                    if (input.Length > (posIndexDot + 26))
                    {
                        return input.Remove(posIndexDot + 26);
                    }
                }

            }


            return input;
        }

        private static bool IsDecimal(string value)
        {
            try
            {
                // Dots become commas before Convert.ToDecimal parses with the current culture, so
                // the outcome depends on that culture's separators.
                value = value.Replace(".", ",");

                Convert.ToDecimal(value);
                return true;
            }
            catch
            {
                return false;
            }

        }

        public static string TransformUnitOfMeasure(this string talmevioUnitOfMeasureCode)
        {
            if (string.IsNullOrEmpty(talmevioUnitOfMeasureCode))
                return string.Empty;

            // Matching is exact and case-sensitive, and any unknown name is returned unchanged.
            switch (talmevioUnitOfMeasureCode)
            {
                case "Kilogram": return "Kg";
                case "Meter": return "MTR";
                case "Liter": return "LTR";
                case "Gram": return "GRM";
                case "Piece": return "EA";
                case "Meter2": return "MTK";
                case "Hour": return "Hours";
                default: return talmevioUnitOfMeasureCode;
            }
        }
    }
}
