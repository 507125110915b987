/*
 * Raises Triggered on a thread-pool timer at a fixed interval, first one interval after
 * construction, and skips a tick while the previous handler is still running.
 */
using System;
using System.Threading;

namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    public class LogShipperScheduler : ILogShipperScheduler, IDisposable
    {
        private readonly Timer _shipTimer;
        public event EventHandler Triggered;
        private bool _triggerIsRunning;

        public LogShipperScheduler(TimeSpan interval)
        {
            // Intervals below one minute are raised to one minute, so 30 seconds becomes 60.
            if (interval.TotalMinutes < 1)
                interval = TimeSpan.FromMinutes(1);

            _shipTimer = new Timer(_ =>  TimerCallback(), null, interval, interval);
        }

        private void TimerCallback()
        {
            if (_triggerIsRunning) return;

            _triggerIsRunning = true;
            try
            {
                if (Triggered != null)
                {
                    Triggered(this, new EventArgs());
                }
            }
            finally
            {
                // Reset in finally so that a throwing handler does not block every later tick.
                _triggerIsRunning = false;
            }
        }

        public void Dispose()
        {
            if (_shipTimer != null)
            {
                _shipTimer.Dispose();
            }
        }
    }
}
