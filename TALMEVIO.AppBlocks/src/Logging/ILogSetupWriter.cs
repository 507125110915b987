namespace TALMEVIO.AppBlocks.Logging
{
    /// <summary>
    /// Both providers are passed in so the setup text can cover the primary and secondary logs; the
    /// text is returned rather than written.
    /// </summary>
    public interface ILogSetupWriter
    {
        /// <summary>
        /// This method is used by TALMEVIOLog to pass log information to the underlying log. Do NOT log to disk.
        /// </summary>
        /// <param name="logLevel"></param>
        /// <param name="logThreadId">Whether the thread id is logged</param>
        /// <param name="primaryLog"></param>
        /// <param name="secondaryLog"></param>
        string WriteSetup(TALMEVIOLog.logLevelEnum logLevel, bool logThreadId, ILogProvider primaryLog, ILogProvider secondaryLog);
    }
}
