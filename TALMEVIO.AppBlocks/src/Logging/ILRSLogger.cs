/*
 * Declares a disposable logger with methods for each severity and audit outcome, exception logging
 * with optional user text and a warning option, a settable level, and a log file name built from a
 * time and a base name.
 */
using System;
using static TALMEVIO.AppBlocks.Logging.TALMEVIOLog;

namespace TALMEVIO.AppBlocks.Logging
{
    public interface ILRSLogger : IDisposable
    {


        void log(string message);
        void logError(string message);

        void LogException(Exception e);
        void LogException(string userErrorMessage, Exception e);

        void LogException(Exception e, bool logAsWarning);
        void LogException(string userErrorMessage, Exception e, bool logAsWarning);

        void logFailureAudit(string message);
        void logInformation(string message);
        /// <summary>
        /// logLevelEnum resolves through the using static import of TALMEVIOLog.
        /// </summary>
        logLevelEnum LogLevel { get; set; }

        void logSuccessAudit(string message);
        void logWarning(string message);
        string GetLogFilename(DateTime now, string filenameBase);
    }
}
