/*
 * Holds one log record and renders it as a tab-separated line of timestamp, entry type and
 * message, adding the thread id column only when one is set.
 */
using System;
using System.Diagnostics;

namespace TALMEVIO.AppBlocks.Logging
{
    public class LogEntry
    {
        #region Members
        public DateTime Time;
        public string Message;
        public string ThreadId;
        public EventLogEntryType Type;
        const string LinePrefixFormat = "{0:dd.MM.yyyy HH.mm.ss.fff}\t{1,14}\t";
        const string LineFormat1 = "{0:dd.MM.yyyy HH.mm.ss.fff}\t{1,14}\t{2}";
        const string LineFormat2 = "{0:dd.MM.yyyy HH.mm.ss.fff}\t{1,14}\t{2:D2}\t{3}";
        #endregion
        #region Overrides
        /// <summary>
        /// Chooses the three-column format when ThreadId is null and the four-column one otherwise.
        /// The type is right-aligned in 14 characters, so "Information" (11 characters) gets three
        /// leading spaces.
        /// </summary>
        public override string ToString()
        {
            if (ThreadId == null)
                return string.Format(LineFormat1, Time, TypeToString(Type), Message);
            return string.Format(LineFormat2, Time, TypeToString(Type), ThreadId, Message);
        }
        /// <summary>
        /// Any value outside the five named cases, such as an integer cast to the enum, renders as
        /// "Unknown".
        /// </summary>
        static string TypeToString(EventLogEntryType type)
        {
            switch (type)
            {
                case EventLogEntryType.Error: return "Error";
                case EventLogEntryType.FailureAudit: return "FailureAudit";
                case EventLogEntryType.Information: return "Information";
                case EventLogEntryType.SuccessAudit: return "SuccessAudit";
                case EventLogEntryType.Warning: return "Warning";
                default: return "Unknown";
            }
        }
        #endregion
    }
}
