/*
 * String helpers for the authentication code. IsMissing and IsPresent are exact opposites, and
 * both treat null, empty and whitespace-only text as missing. EnsureTrailingSlash appends a slash
 * only when the text does not already end with one.
 */
using System;
using System.Diagnostics;

namespace SelfServiceMonitor.Infrastructure.Authentication
{
    public static class StringExtensions
    {
        [DebuggerStepThrough]
        public static string EnsureTrailingSlash(this string input)
        {
            if (!input.EndsWith('/'))
            {
                return input + "/";
            }

            return input;
        }

        [DebuggerStepThrough]
        public static bool IsMissing(this string? value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        [DebuggerStepThrough]
        public static bool IsPresent(this string? value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }
    }
}
