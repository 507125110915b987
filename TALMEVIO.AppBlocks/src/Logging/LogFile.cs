/*
 * Writes batches of log entries to one text file per day, named from the entry date, host name and
 * a base file name, and can hand finished files to a log shipper. Log is the entry point. A date
 * change closes the current writer and queues the old file. The first call queues the previous
 * day's file once. The writer is then opened lazily in append mode. Release closes the writer so
 * the next Log reopens it, and Dispose also disposes the shipper.
 */
using System;
using System.IO;

namespace TALMEVIO.AppBlocks.Logging
{
    using TALMEVIO.AppBlocks.Logging.Shipping;

    public class LogFile : ILogProvider, IDisposable
    {
        private readonly LogFileSettings _settings;
        private readonly ILogShipper _shipper;
        /// <summary>
        /// Set after the first Log call whatever the outcome, so the previous day's file is queued
        /// at most once per instance.
        /// </summary>
        private bool _yesterdayShipped;
        private StreamWriter _currentStreamWriter;
        /// <summary>
        /// Date the writer was opened, taken from the clock rather than the entries; it starts as
        /// the default DateTime, so the first Log normally goes through RolloverFile.
        /// </summary>
        private DateTime _currentStreamWriterDate;
        private string _currentDayFilename;

        public LogFile(LogFileSettings settings)
            : this(settings, null)
        {
        }

        public LogFile(LogFileSettings settings, ILogShipper shipper)
        {
            _settings = settings;
            _shipper = shipper;
        }

        private void EnsureYesterdayLogShipped()
        {
            if (_yesterdayShipped)
            {
                return;
            }
            if (_shipper != null)
            {
                string logToShip = GetLogFilename(TimeProvider.Current.Now.AddHours(-24), _settings.FileName);
                if (File.Exists(logToShip))
                    _shipper.QueueNewShipment(logToShip);
            }
            _yesterdayShipped = true;
        }

        public void Release()
        {
            CloseWriter();
        }

        private void CloseWriter()
        {
            if (_currentStreamWriter == null)
                return;

            // Shipper errors are appended to the file that is still open, so they land in the
            // current day's log before it closes.
            if (_shipper != null)
                LogLogShipperErrors();

            try
            {
                _currentStreamWriter.Dispose();
            }
            catch
            {
            }
            finally
            {
                // Nulled even if Dispose throws, so StartStreamIfUnstarted opens a fresh writer
                // next time.
                _currentStreamWriter = null;
            }
        }

        private void LogLogShipperErrors()
        {
            var errs = _shipper.PopErrorMessages();
            foreach (var err in errs)
            {
                if (err.Time != _currentStreamWriterDate)
                    err.Time = TimeProvider.Current.Now.Date;
            }
            foreach (var err in errs)
                _currentStreamWriter.WriteLine(err.ToString());
            _currentStreamWriter.Flush();
        }

        public void AppendSetupInfo(System.Text.StringBuilder sb)
        {
            var dir = Path.GetDirectoryName(_settings.FileName);
            if (dir != "")
                dir = dir + Path.DirectorySeparatorChar;

            var fileName = Path.GetFileName(_settings.FileName);
            sb.AppendFormat("File logger:{0}", Environment.NewLine);
            sb.AppendFormat(" - Logs to file of format: {0}[DATE]-[HOSTNAME]-{1}{2}",
                            dir,
                            fileName,
                            Environment.NewLine);
        }

        private void StartStreamIfUnstarted(DateTime logDate)
        {
            if (_currentStreamWriter == null)
            {
                _currentDayFilename = GetLogFilename(logDate, _settings.FileName);
                _currentStreamWriter = new StreamWriter(_currentDayFilename, true);

                _currentStreamWriterDate = TimeProvider.Current.Now.Date;
            }
        }

        public void Log(LogEntry[] logEntries)
        {
            if (logEntries == null || logEntries.Length == 0)
                return;

            // Only the first entry's date is checked, so a batch that spans midnight is written
            // whole to the file of its first entry.
            if (logEntries[0].Time.Date != _currentStreamWriterDate)
                RolloverFile();

            EnsureYesterdayLogShipped();

            StartStreamIfUnstarted(logEntries[0].Time);
            foreach (var entry in logEntries)
            {
                _currentStreamWriter.WriteLine(entry.ToString());
            }
            _currentStreamWriter.Flush();
        }

        private void RolloverFile()
        {
            CloseWriter();
            // On the first call _currentDayFilename is still null, so nothing is queued.
            if (_shipper != null && _currentDayFilename != null && File.Exists(_currentDayFilename))
                _shipper.QueueNewShipment(_currentDayFilename);
        }

        private string GetLogFilename(DateTime date, string filenameBase)
        {
            var dir = Path.GetDirectoryName(filenameBase);
            if (dir != "")
                dir = dir + Path.DirectorySeparatorChar;

            // Produces dir + YYYY.MM.DD-host-base, e.g. base logs\app.txt on host PC1 becomes
            // logs\YYYY.MM.DD-PC1-app.txt; a bare base name has no directory part and stays
            // relative.
            var file = string.Format("{0}{1:D4}.{2:D2}.{3:D2}-{4}-{5}", dir, date.Year, date.Month, date.Day, _settings.Hostname, Path.GetFileName(filenameBase));
            if (dir != "" && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return file;
        }

        protected virtual void Dispose(bool disposing)
        {
            Release();
            if (_shipper != null)
                _shipper.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
