using Mobile.Xamarin.Interfaces;
using System.Threading;

namespace SelfServiceMonitor.Infrastructure.LoadingIndicatorService
{
    /// <summary>
    /// Marks a custom busy target as busy. A static count shared by all instances means only the
    /// last disposal clears it.
    /// </summary>
    public class CustomLoadingIndicator : LoadingIndicator
    {
        private readonly IIsBusy _customLoader;

        private static int _loadersCount;
        private static readonly object _syncObj;
        static CustomLoadingIndicator()
        {
            _syncObj = new object();
            _loadersCount = 0;
        }

        public CustomLoadingIndicator(ILoadingIndicatorService loadingIndicatorService, IIsBusy customLoader) : base(loadingIndicatorService)
        {
            _customLoader = customLoader;

            Interlocked.Increment(ref _loadersCount);
            _customLoader.IsBusy = true;
        }

        public override void Dispose()
        {
            lock (_syncObj)
            {
                // The count is shared, so the loader disposed last clears IsBusy on its own
                // target, which may not be the one set busy first.
                bool lastLoaderDisposed = Interlocked.Decrement(ref _loadersCount) == 0;
                if (lastLoaderDisposed)
                    _customLoader.IsBusy = false;

                base.Dispose();
            }
        }
    }
}
