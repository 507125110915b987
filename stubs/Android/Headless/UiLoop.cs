// Part of the Android stand-in: the phone's main (UI) thread as a single-threaded loop that the host pumps.
// Work posted from any thread (Device.BeginInvokeOnMainThread, await continuations, timers, broadcasts) runs
// here in order; the host pumps it between commands until the app is idle.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace HeadlessAndroid
{
    public sealed class UiLoop : SynchronizationContext
    {
        readonly object _lock = new object();
        readonly Queue<Action> _queue = new Queue<Action>();
        readonly List<(long Due, long Seq, Action Work)> _timers = new List<(long, long, Action)>();
        readonly AutoResetEvent _signal = new AutoResetEvent(false);
        readonly Stopwatch _clock = Stopwatch.StartNew();
        long _seq;

        UiLoop(Thread thread) => Thread = thread;

        /// <summary>The host drives the phone from another thread from now on (e.g. a test continued elsewhere).</summary>
        public void MoveToCurrentThread()
        {
            Thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
        }

        /// <summary>The loop of the running phone.</summary>
        public static UiLoop Main { get; private set; }

        public Thread Thread { get; private set; }

        /// <summary>Raised on the loop after a batch of work has run (the platform refreshes the screen state).</summary>
        public event Action AfterWork;

        /// <summary>Makes the calling thread the phone's main thread.</summary>
        public static UiLoop Prepare()
        {
            Main = new UiLoop(Thread.CurrentThread);
            SetSynchronizationContext(Main);
            return Main;
        }

        public bool IsCurrent => Thread.CurrentThread == Thread;

        public void Post(Action work)
        {
            lock (_lock) _queue.Enqueue(work);
            _signal.Set();
        }

        public void PostDelayed(TimeSpan delay, Action work)
        {
            lock (_lock)
            {
                _timers.Add((_clock.ElapsedMilliseconds + (long)delay.TotalMilliseconds, _seq++, work));
                _timers.Sort((a, b) => a.Due != b.Due ? a.Due.CompareTo(b.Due) : a.Seq.CompareTo(b.Seq));
            }
            _signal.Set();
        }

        /// <summary>Runs callback after each interval for as long as it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            PostDelayed(interval, () => { if (callback()) StartTimer(interval, callback); });

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Exception error = null;
            Post(() => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } });
            done.Wait();
            if (error != null) throw error;
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the work that is due now; true if any ran.</summary>
        public bool RunPending()
        {
            var ran = false;
            while (true)
            {
                Action work = null;
                lock (_lock)
                {
                    if (_queue.Count > 0)
                        work = _queue.Dequeue();
                    else if (_timers.Count > 0 && _timers[0].Due <= _clock.ElapsedMilliseconds)
                    {
                        work = _timers[0].Work;
                        _timers.RemoveAt(0);
                    }
                }
                if (work == null)
                    break;
                ran = true;
                Run(work);
            }
            if (ran)
                Run(() => AfterWork?.Invoke());
            return ran;
        }

        /// <summary>Runs work on the loop's thread now, under the same crash rules as posted work (for the host's input events).</summary>
        public void RunNow(Action work)
        {
            Run(work);
            Run(() => AfterWork?.Invoke());
        }

        static void Run(Action work)
        {
            try
            {
                work();
            }
            catch (Exception e)
            {
                // As on Xamarin.Android: the app's UnhandledExceptionRaiser may mark it handled, else the app crashes.
                if (!Android.Runtime.AndroidEnvironment.RaiseUnhandled(e))
                    AndroidSystem.Crash(e);
            }
        }

        /// <summary>Pumps for the given time, running work as it comes due.</summary>
        public void PumpFor(TimeSpan time)
        {
            var end = _clock.ElapsedMilliseconds + (long)time.TotalMilliseconds;
            Run(() => AfterWork?.Invoke());
            while (_clock.ElapsedMilliseconds < end && !AndroidSystem.AppKilled)
            {
                RunPending();
                Wait(end);
            }
            RunPending();
        }

        /// <summary>
        /// Pumps until the app is idle: no main-thread work ran and no HTTP request was in flight for the quiet
        /// time; never longer than max.
        /// </summary>
        public void PumpUntilIdle(TimeSpan quiet, TimeSpan max)
        {
            var start = _clock.ElapsedMilliseconds;
            var lastBusy = start;
            // What ran on this thread before the pump (the host's own actions) counts as work done.
            Run(() => AfterWork?.Invoke());
            while (!AndroidSystem.AppKilled)
            {
                if (RunPending() || HttpActivity.InFlight > 0)
                    lastBusy = _clock.ElapsedMilliseconds;
                var now = _clock.ElapsedMilliseconds;
                if (now - lastBusy >= quiet.TotalMilliseconds || now - start >= max.TotalMilliseconds)
                    break;
                Wait(now + 20);
            }
        }

        void Wait(long until)
        {
            long wait;
            lock (_lock)
            {
                if (_queue.Count > 0)
                    return;
                wait = until - _clock.ElapsedMilliseconds;
                if (_timers.Count > 0)
                    wait = Math.Min(wait, _timers[0].Due - _clock.ElapsedMilliseconds);
            }
            if (wait > 0)
                _signal.WaitOne((int)Math.Min(wait, 50));
        }
    }

    /// <summary>Counts HTTP requests in flight in this process, so the host waits for the app's network calls.</summary>
    public static class HttpActivity
    {
        static int _inFlight;
        static bool _started;

        public static int InFlight => Volatile.Read(ref _inFlight);

        public static void Start()
        {
            if (_started) return;
            _started = true;
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref _inFlight);
                        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref _inFlight);
                    }), (name, _, _) => name.StartsWith("System.Net.Http.HttpRequestOut"));
            }));
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> _next;
            public Observer(Action<T> next) => _next = next;
            public void OnCompleted() { }
            public void OnError(Exception error) { }
            public void OnNext(T value) => _next(value);
        }
    }
}
