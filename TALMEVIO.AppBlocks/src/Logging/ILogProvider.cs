using System;
using System.Text;

namespace TALMEVIO.AppBlocks.Logging
{
    /// <summary>
    /// Entries arrive as an array per call. Providers have both Release and Dispose, and the two
    /// are separate members of the contract.
    /// </summary>
    public interface ILogProvider : IDisposable
    {

        /// <summary>
        /// Used to append a message to any external log file. Do not do any write to disk. That should be done above in TALMEVIOLog.
        /// </summary>
        /// <param name="entries">Entity containing the log message.</param>
        void Log(LogEntry[] entries);

        /// <summary>
        /// Used by the underlying TALMEVIOLog framework to tell the underlying log to release any resources.
        /// </summary>
        void Release();

        /// <summary>
        /// Used by the underlying TALMEVIOLog framework to tell the underlying log to write the setup headers to the log file.
        /// </summary>
        /// <param name="sb"></param>
        void AppendSetupInfo(StringBuilder sb);

    }
}
