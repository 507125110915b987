/*
 * Base for loading indicators. It keeps the service that created it and reports itself on
 * disposal, so LoadingIndicatorService can drop it from its set and clear App.IsBusy.
 */
using System;

namespace SelfServiceMonitor.Infrastructure.LoadingIndicatorService
{
    public abstract class LoadingIndicator : IDisposable
    {
        private readonly Mobile.Xamarin.Interfaces.ILoadingIndicatorService _loadingIndicatorService;

        public LoadingIndicator(Mobile.Xamarin.Interfaces.ILoadingIndicatorService loadingIndicatorService)
        {
            _loadingIndicatorService = loadingIndicatorService;
        }

        public virtual void Dispose()
        {
            _loadingIndicatorService.LoadingIndicatorDisposed(this);
        }
    }
}
