/*
 * Provides an asynchronous logger: callers enqueue timestamped entries filtered by LogLevel, and a
 * background thread drains them in batches to a primary provider, falling back to a secondary one
 * when the primary throws. The constructor picks the two providers so that one is a daily file and
 * the other an event log, writes a setup description, subscribes to process exit and starts the
 * thread. The queue is the only state shared with the thread; it is guarded by locking itself and
 * doubles as the Monitor for wake-ups. Dispose stops the loop, waits briefly, aborts the thread if
 * needed and disposes both providers.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;

namespace TALMEVIO.AppBlocks.Logging
{
    using TALMEVIO.AppBlocks.Logging.Shipping;

    public class TALMEVIOLog : ILRSLogger, IDisposable
    {
        #region enums

        /// <summary>
        /// Levels gate by numeric comparison, so order matters: at trace (2) errors and exceptions
        /// are logged but warnings (3) and information (4) are not, and at none nothing is.
        /// </summary>
        public enum logLevelEnum
        {
            none = 0,
            error = 1,
            trace = 2,
            warning = 3,
            information = 4,
        }

        public logLevelEnum LogLevel { get; set; }

        #endregion

        #region local variables

        private readonly bool _logOriginatingThreadId;
        private readonly Thread _logThread;
        /// <summary>
        /// Longest the consumer waits between queue checks; Dispose also waits twice this, 600 ms,
        /// for the thread to stop.
        /// </summary>
        private const int QueueBufferTimeMs = 300;
        private readonly System.Collections.Generic.Queue<LogEntry> _logQueue = new System.Collections.Generic.Queue<LogEntry>();
        private bool _processQueue = true;
        private readonly ILogProvider _primaryLog;
        private readonly ILogProvider _secondaryLog;
        private bool _isDisposed;

        #endregion

        #region constructors

        public TALMEVIOLog(logLevelEnum level, string name, bool toFile, string fileName)
            : this(level, name, toFile, fileName, false)
        {
        }

        public TALMEVIOLog(logLevelEnum level, string appName, string fileName)
            : this(level, appName, true, fileName, false)
        {
        }

        public TALMEVIOLog(logLevelEnum level, string appName)
            : this(level, appName, false, "")
        {
        }

        public TALMEVIOLog()
            : this(ConfigReader.GetLogLevelFromConfig(), ConfigReader.GetAppNameFromConfig(), ConfigReader.GetLogToFileFromConfig(), ConfigReader.GetLogFileNameFromConfig(), false)
        {
        }

        public TALMEVIOLog(logLevelEnum level, string applicationName, bool toFile, string fileName, bool logOriginatingThreadId)
            : this(new LogSettings() { Level = level, ApplicationName = applicationName, ToFile = toFile, FileName = fileName, LogOriginatingThreadId = logOriginatingThreadId },
                   null)
        {
        }

        public TALMEVIOLog(LogSettings logSettings, LogShippingConfig logShippingConfig)
            : this(logSettings,
                   GetProvider(true, logSettings, logShippingConfig),
                   GetProvider(false, logSettings, logShippingConfig),
                   new LogSetupWriter())
        {
        }

        /// <summary>
        /// The primary uses the file when ToFile is set and the secondary takes the opposite
        /// choice, so one of the pair is always a LogFile and the other an EventLogger; e.g. ToFile
        /// false gives an event log primary with a file fallback.
        /// </summary>
        private static ILogProvider GetProvider(bool primary, LogSettings logSettings, LogShippingConfig shipConfig)
        {
            bool useFileLog = logSettings.ToFile;
            if (!primary)
                useFileLog = !useFileLog;
            if (useFileLog)
            {
                var fileName = logSettings.FileName;
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = @"C:\LPOS\Logs\TALMEVIOLog.txt";
                }
                // Relative names are anchored to the current directory at construction time, so
                // later directory changes don't move the log.
                if (!Path.IsPathRooted(fileName))
                    fileName = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + fileName;
                ILogShipper shipper = null;
                // Shipping is attached only to the file provider and only when a config is given
                // and enabled; the repository is keyed on the resolved file name.
                if (shipConfig != null && shipConfig.Enabled)
                {
                    shipper = new LogShipper(new LogShipperSettings(shipConfig.ShipmentDelayMaximum, shipConfig.UploadAuthorizationKey,
                                                                    shipConfig.LogType, shipConfig.TalmevioCustomerId),
                                             new TelemetryServer(shipConfig.TelemetryLogShipServerUrl),
                                             new ShipmentRepository(fileName, new RepositoryFs()),
                                             new LogShipperScheduler(shipConfig.ShipmentInterval));
                }

                return new LogFile(new LogFileSettings() { FileName = fileName, Hostname = Environment.MachineName }, shipper);
            }
            return new EventLogger(logSettings.ApplicationName);
        }

        public TALMEVIOLog(LogSettings logSettings, ILogProvider primaryLogger, ILogProvider secondaryLogger, ILogSetupWriter setupWriter)
        {
            if (primaryLogger == null)
            {
                throw new ArgumentException(@"Can not be null", "primaryLogger");
            }
            if (secondaryLogger == null)
            {
                throw new ArgumentException(@"Can not be null", "secondaryLogger");
            }
            LogLevel = logSettings.Level;
            _logOriginatingThreadId = logSettings.LogOriginatingThreadId;
            _primaryLog = primaryLogger;
            _secondaryLog = secondaryLogger;
            if (setupWriter != null)
                setupWriter.WriteSetup(LogLevel, logSettings.LogOriginatingThreadId, _primaryLog, _secondaryLog);

            // Process exit triggers Dispose so queued entries get a chance to be written before
            // the process ends.
            AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;

            // A background thread does not keep the process alive; below normal priority lets
            // logging yield to the application's own work.
            _logThread = new Thread(ProcessLogQueue) { Name = "TALMEVIOLogQueueHandler", IsBackground = true, Priority = ThreadPriority.BelowNormal };
            _logThread.Start();
        }

        #endregion

        #region Dispose
        private void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            Dispose();
        }

        ~TALMEVIOLog()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Dispose can be reached from the finalizer, from process exit and from explicit
            // calls; only the first of these does the shutdown.
            if (_isDisposed)
                return;

            _isDisposed = true;
            _processQueue = false;
            try
            {
                _logThread.Priority = ThreadPriority.AboveNormal;
            }
            catch { }
            lock (_logQueue)
            {
                // Wakes the consumer from its timed wait so it sees that _processQueue is false
                // without waiting out the 300 ms.
                Monitor.PulseAll(_logQueue);
            }
            _logThread.Join(QueueBufferTimeMs * 2);
            // If the thread is still running after 600 ms it is aborted, and its
            // ThreadAbortException handler still writes whatever is queued.
            if ((_logThread.ThreadState & System.Threading.ThreadState.Stopped) != System.Threading.ThreadState.Stopped)
            {
                try
                {
                    _logThread.Abort();
                }
                catch
                {
                }
                _logThread.Join(QueueBufferTimeMs * 2);
            }
            _primaryLog.Dispose();
            _secondaryLog.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region interface methods

        public void log(string message)
        {
            if (LogLevel >= logLevelEnum.information)
            {
                logInformation(message);
            }
        }

        public void logError(string message)
        {
            if (LogLevel >= logLevelEnum.error)
            {
                EnqueueLogEntry(message, EventLogEntryType.Error);
            }
        }

        public void logFailureAudit(string message)
        {
            // Failure audits are gated like errors, so they are kept at every level except none.
            if (LogLevel >= logLevelEnum.error)
            {
                EnqueueLogEntry(message, EventLogEntryType.FailureAudit);
            }
        }

        public void logInformation(string message)
        {
            if (LogLevel >= logLevelEnum.information)
            {
                EnqueueLogEntry(message, EventLogEntryType.Information);
            }
        }

        public void logSuccessAudit(string message)
        {
            if (LogLevel >= logLevelEnum.information)
            {
                EnqueueLogEntry(message, EventLogEntryType.SuccessAudit);
            }
        }

        public void logWarning(string message)
        {
            if (LogLevel >= logLevelEnum.warning)
            {
                EnqueueLogEntry(message, EventLogEntryType.Warning);
            }
        }
        #endregion

        #region log file

        [Obsolete("Do not use this method")]
        public string GetLogFilename(DateTime now, string filenameBase)
        {
            throw new NotImplementedException("Not supported anymore.");
        }

        #endregion

        #region logException
        public void LogException(Exception e)
        {
            LogException(@"", e, false);
        }

        public void LogException(Exception e, bool logAsWarning)
        {
            LogException(@"", e, logAsWarning);
        }

        public void LogException(string userErrorMessage, Exception e)
        {
            LogException(userErrorMessage, e, false);
        }

        public void LogException(string userErrorMessage, Exception e, bool logAsWarning)
        {
            // Whether the level is trace or above is passed to the formatter as its third
            // argument.
            var logSecondary = LogLevel >= logLevelEnum.trace;

            if (!(LogLevel >= logLevelEnum.error || logSecondary))
                return;

            // A null exception falls back to a plain message, which logWarning or logError filter
            // again; e.g. at trace level a warning with no exception is dropped.
            if (e == null)
            {
                if (logAsWarning)
                    logWarning(userErrorMessage);
                else
                    logError(userErrorMessage);
                return;
            }

            var res = ExceptionFormatter.FormatExceptionForLogging(userErrorMessage, e, logSecondary);
            // With an exception, the entry is enqueued directly, so a warning is kept even at
            // levels below warning.
            EnqueueLogEntry(res, logAsWarning ? EventLogEntryType.Warning : EventLogEntryType.Error);
        }
        #endregion

        #region queue logging
        private void EnqueueLogEntry(string message, EventLogEntryType entryType)
        {
            string threadId = null;
            // The thread id is captured here on the caller's thread, because the consumer thread
            // would report its own.
            if (_logOriginatingThreadId)
                threadId = Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture);

            // The timestamp is taken at enqueue, so LogFile picks the day file from when the call
            // was made, not from when the batch is written.
            var logEntry = new LogEntry() { Message = message, Time = TimeProvider.Current.Now, Type = entryType, ThreadId = threadId };
            lock (_logQueue)
            {
                _logQueue.Enqueue(logEntry);
            }
        }

        private void ProcessLogQueue()
        {
            _processQueue = true;
            var idleCount = 0;
            while (_processQueue)
            {
                // Any exception other than an abort is swallowed so that one failure does not stop
                // the consumer.
                try
                {
                    lock (_logQueue)
                    {
                        // Returns on a pulse from Dispose or after 300 ms; EnqueueLogEntry does
                        // not pulse, so entries are batched for up to that interval.
                        Monitor.Wait(_logQueue, QueueBufferTimeMs);
                    }
                    bool queueEmpty;
                    lock (_logQueue)
                    {
                        queueEmpty = _logQueue.Count == 0;
                    }
                    if (queueEmpty)
                    {
                        idleCount++;
                        // After seven empty waits in a row, about 2.1 s, both providers are
                        // released so the log file is closed while idle; this repeats on each
                        // further idle cycle until an entry arrives.
                        if (idleCount > 6)
                        {
                            _primaryLog.Release();
                            _secondaryLog.Release();
                        }
                        continue;
                    }
                    idleCount = 0;
                    LogCurrentQueue();
                }
                catch (ThreadAbortException)
                {
                    // On abort the queue is drained once more; the runtime rethrows the abort at
                    // the end of this handler, so neither the loop nor the code after it runs
                    // again.
                    LogCurrentQueue();
                }
                catch (Exception)
                {
                }
            }
            // Once the loop ends normally, anything enqueued since the last pass is written and
            // the providers are disposed; errors here are ignored.
            try
            {
                LogCurrentQueue();
                _primaryLog.Dispose();
                _secondaryLog.Dispose();
            }
            catch (Exception)
            {
            }
        }

        private void LogCurrentQueue()
        {
            LogEntry[] logEntries;
            lock (_logQueue)
            {
                // The batch is copied and cleared under the lock and written outside it, so
                // callers can keep enqueueing during slow writes.
                logEntries = _logQueue.ToArray();
                _logQueue.Clear();
            }
            if (logEntries.Length == 0)
                return;
            try
            {
                _primaryLog.Log(logEntries);
            }
            catch (Exception e)
            {
                try
                {
                    // Releasing the primary closes its writer, so the next batch retries it from a
                    // fresh stream.
                    _primaryLog.Release();
                    // A note about the failure goes to the secondary first and then the same
                    // batch, so nothing is lost when only the primary fails.
                    _secondaryLog.Log(new[]
                        {
                            new LogEntry()
                                {
                                    Time = TimeProvider.Current.Now,
                                    Message = ExceptionFormatter.FormatExceptionForLogging("TALMEVIOLog: Logging to primary log failed, writing to secondary.", e, true),
                                    Type = EventLogEntryType.Error
                                }
                        });
                    _secondaryLog.Log(logEntries);
                }
                catch (Exception exception)
                {
                    // If the secondary also throws, the batch is dropped.
                    AllLoggingFailed(e, exception);
                }
            }
        }
        #endregion

        [Conditional("DEBUG")]
        private static void AllLoggingFailed(Exception primary, Exception secondary)
        {
            var fail = ExceptionFormatter.FormatExceptionForLogging("TALMEVIOLog: Both primary and secondary log failed, I'm giving up! ", primary, true);
            var fail2 = ExceptionFormatter.FormatExceptionForLogging("Second exception ", secondary, true);
        }
    }
}
