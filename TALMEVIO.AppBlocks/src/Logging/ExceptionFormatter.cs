using System;
using System.Text;

namespace TALMEVIO.AppBlocks.Logging
{
    /// <summary>
    /// Turns an exception into one log message: the caller's text, then each exception of the
    /// inner chain with its type and message, and with the stack traces when details are asked for.
    /// </summary>
    internal static class ExceptionFormatter
    {
        public static string FormatExceptionForLogging(string message, Exception exception, bool includeDetails)
        {
            var sb = new StringBuilder(message);
            for (var e = exception; e != null; e = e.InnerException)
            {
                sb.AppendLine();
                sb.Append(e.GetType().FullName).Append(": ").Append(e.Message);
                if (includeDetails && e.StackTrace != null)
                {
                    sb.AppendLine();
                    sb.Append(e.StackTrace);
                }
            }
            return sb.ToString();
        }
    }
}
