/*
 * Computes and checks Luhn-style modulus 10 check digits, and computes an EAN-13 check digit. Each
 * method trims and reverses its input so position 0 is the rightmost character, then weights
 * alternating positions and reduces the total modulo 10.
 */
using System;
using System.Linq;

namespace TALMEVIO.AppBlocks.BCLExtensionMethods
{
    public static class CheckDigitsExtensions
    {
        /// <summary>
        /// Letters and underscore pass this check, but their value is still c - '0', so 'A' counts
        /// as 17 rather than a single digit.
        /// </summary>
        private const string ValidChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVYWXZ_";

        /// <summary>
        /// Check if a number has a valid checksum with Modulo10.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsModulus10Valid(this string id)
        {
            int total = 0, i = 0;
            foreach (var c in id.Trim().Reverse())
            {
                if (ValidChars.IndexOf(c) == -1)
                {
                    throw new ArgumentException(c + " is an invalid character", "idWithoutCheckdigit");
                }


                int t = c - '0';

                if (i % 2 != 0)
                {
                    // For 0 to 9 this doubles the digit and adds the digits of the result: 7 gives
                    // 14 - 9 = 5, which is 1 + 4.
                    t = (2 * t) - (t / 5 * 9);
                }

                i++;

                total += t;
            }

            return total % 10 == 0;
        }

        /// <summary>
        /// Generate a Modulo10 checksum.
        /// </summary>
        /// <param name="idWithoutCheckdigit"></param>
        /// <returns></returns>
        public static int GetModulus10CheckDigit(this string idWithoutCheckdigit)
        {
            idWithoutCheckdigit = idWithoutCheckdigit.Trim().ToUpper();

            int total = 0;

            // Starts doubled because the check digit is appended on the right, which makes the
            // current last digit second from the right.
            bool doubled = true;

            foreach (char c in idWithoutCheckdigit.Reverse())
            {

                if (ValidChars.IndexOf(c) == -1)
                {
                    throw new ArgumentException(c + " is an invalid character", "idWithoutCheckdigit");
                }

                int i = (c - '0');

                int digit;
                if (doubled)
                {
                    digit = (2 * i) - (i / 5 * 9);
                }
                else
                {
                    digit = i;
                }

                doubled = !doubled;

                total += digit;

            }

            total = Math.Abs(total) + 10;

            // Example: "7992739871" totals 67, so 77 % 10 = 7 and the check digit is (10 - 7) % 10
            // = 3. A total ending in 0 yields 0.
            return (10 - (total % 10)) % 10;
        }

        public static int GetEan13CheckDigit(this string idWithoutCheckdigit)
        {
            idWithoutCheckdigit = idWithoutCheckdigit.Trim();
            // The rightmost digit weighs 3, the next weighs 1, and so on alternately.
            // "400638133393" sums to 89, giving check digit 1. Characters are not validated here.
            int total = idWithoutCheckdigit.Reverse().Select((e, i) => (e - '0') * ((i % 2 == 0) ? 3 : 1)).Sum();
            return (10 - (total % 10)) % 10;
        }
    }
}
