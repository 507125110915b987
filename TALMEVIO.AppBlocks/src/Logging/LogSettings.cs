namespace TALMEVIO.AppBlocks.Logging
{
    public class LogSettings
    {
        public TALMEVIOLog.logLevelEnum Level { get; set; }
        public string ApplicationName { get; set; }
        public bool ToFile { get; set; }
        public string FileName { get; set; }
        public bool LogOriginatingThreadId { get; set; }

        /// <summary>
        /// Defaults: information level, logging to "TALMEVIOLog.txt", with the originating thread id
        /// recorded.
        /// </summary>
        public LogSettings()
        {
            Level = TALMEVIOLog.logLevelEnum.information;
            ApplicationName = "TALMEVIOLog";
            ToFile = true;
            FileName = "TALMEVIOLog.txt";
            LogOriginatingThreadId = true;
        }
    }
}
