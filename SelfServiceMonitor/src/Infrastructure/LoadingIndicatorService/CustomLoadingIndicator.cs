using Mobile.Xamarin.Interfaces;
using System.Collections.Generic;

namespace SelfServiceMonitor.Infrastructure.LoadingIndicatorService
{
    /// <summary>
    /// Marks a custom busy target as busy. A static count kept per target means only the
    /// last disposal for that target clears it.
    /// </summary>
    public class CustomLoadingIndicator : LoadingIndicator
    {
        private readonly IIsBusy _customLoader;

        private static readonly object _syncObj;
        private static readonly Dictionary<IIsBusy, int> _targetCounts = new Dictionary<IIsBusy, int>();
        static CustomLoadingIndicator()
        {
            _syncObj = new object();
        }

        public CustomLoadingIndicator(ILoadingIndicatorService loadingIndicatorService, IIsBusy customLoader) : base(loadingIndicatorService)
        {
            _customLoader = customLoader;

            lock (_syncObj)
            {
                int targetCount;
                _targetCounts.TryGetValue(_customLoader, out targetCount);
                _targetCounts[_customLoader] = targetCount + 1;
            }
            _customLoader.IsBusy = true;
        }

        public override void Dispose()
        {
            lock (_syncObj)
            {
                // The count is kept per target, so the loader disposed last for a target
                // clears IsBusy on that target.
                int targetCount;
                _targetCounts.TryGetValue(_customLoader, out targetCount);
                bool lastLoaderDisposed = targetCount == 1;
                if (lastLoaderDisposed)
                    _targetCounts.Remove(_customLoader);
                else if (targetCount > 1)
                    _targetCounts[_customLoader] = targetCount - 1;
                if (lastLoaderDisposed)
                    _customLoader.IsBusy = false;

                base.Dispose();
            }
        }
    }
}
