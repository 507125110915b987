/*
 * Tracks live loading indicators in a static concurrent set and mirrors their presence into
 * App.IsBusy. Callers get an IDisposable from CreateLoadingIndicator or UseCustomLoadingIndicator,
 * and registering it sets IsBusy. Disposing it reports back through LoadingIndicatorDisposed,
 * which removes the entry and clears IsBusy once the set is empty. RemoveAllLoadingIndicators, and
 * RemoveLoadingIfTimeout after a delay, force that state.
 */
using Mobile.Xamarin.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;

namespace SelfServiceMonitor.Infrastructure.LoadingIndicatorService
{
    public class LoadingIndicatorService : ILoadingIndicatorService
    {
        private static readonly object _syncObj;
        private static ConcurrentDictionary<IDisposable, byte> _loadingIndicators;
        static LoadingIndicatorService()
        {
            _syncObj = new object();
            _loadingIndicators = new ConcurrentDictionary<IDisposable, byte>();
        }

        public IDisposable CreateLoadingIndicator(bool overrideCustomLoader = false)
        {
            lock (_syncObj)
            {
                //Cannot create default indicator if there is a custom one
                //if overrideCustomLoader is true, there will be 1 each
                bool customIndicatorIsActive = _loadingIndicators?.Any(x => x.Key.GetType() == typeof(CustomLoadingIndicator)) ?? false;
                // Disposable.Empty is never registered, so disposing it leaves the set and IsBusy
                // untouched.
                if (customIndicatorIsActive && !overrideCustomLoader)
                    return Disposable.Empty;

                // The DefaultLoadingIndicator constructor pushes the popup before the indicator is
                // registered and IsBusy is set.
                return RegisterLoadingIndicator(new DefaultLoadingIndicator(this));
            }
        }

        public IDisposable UseCustomLoadingIndicator(IIsBusy customLoader)
        {
            lock (_syncObj)
            {
                var customLoadingIndicator = new CustomLoadingIndicator(this, customLoader);
                return RegisterLoadingIndicator(customLoadingIndicator);
            }
        }

        public void LoadingIndicatorDisposed(IDisposable loadingIndicator)
        {
            lock (_syncObj)
            {
                // An indicator not in the set, such as one disposed twice, removes nothing, but
                // the emptiness check still runs.
                _loadingIndicators.Remove(loadingIndicator, out _);
                if (_loadingIndicators.Count == 0)
                    App.IsBusy = false;
            }
        }

        public void RemoveAllLoadingIndicators()
        {
            lock (_syncObj)
            {
                // Each Dispose calls back into LoadingIndicatorDisposed, re-entering this lock on
                // the same thread, which a Monitor lock allows, and removes the entry there; the
                // Remove below then finds nothing. Keys returns a snapshot, so removing during the
                // loop does not throw.
                foreach (IDisposable disposable in _loadingIndicators.Keys)
                {
                    disposable.Dispose();
                    _loadingIndicators.Remove(disposable, out _);
                }

                if (_loadingIndicators.Count == 0)
                    App.IsBusy = false;
            }
        }

        public async Task RemoveLoadingIfTimeout(IDisposable loadingIndicator)
        {
            // After 20 seconds this clears every registered indicator, not only the one passed;
            // the argument just has to be non-null.
            await Task.Delay(20 * 1000);
            if (loadingIndicator != null)
                RemoveAllLoadingIndicators();
        }

        private IDisposable RegisterLoadingIndicator(IDisposable loadingIndicator)
        {
            App.IsBusy = true;
            _loadingIndicators.TryAdd(loadingIndicator, 0);
            return loadingIndicator;
        }
    }
}
