/*
 * Shows one shared loading popup while any default indicator is alive. A static count of live
 * instances controls it. Each constructor increments the count and pushes the LoadingPage unless
 * it is already on top. Each live instance re-pushes it whenever a popup is popped while the count
 * is positive. The dispose that brings the count to zero pops the page if it is on top.
 */
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Pages;
using SelfServiceMonitor.Infrastructure.PopupNavigationService;
using SelfServiceMonitor.Pages;
using System.Linq;
using System.Threading;

namespace SelfServiceMonitor.Infrastructure.LoadingIndicatorService
{
    public class DefaultLoadingIndicator : LoadingIndicator
    {
        private static long _loadersCount;
        private static readonly object _syncObj;
        /// <summary>
        /// True only when the topmost popup is a LoadingPage. A null stack reads as false.
        /// </summary>
        private bool isLoadingPageVisible => PopupNavigationService.PopupNavigationService.Instance?.PopupStack?.LastOrDefault() is LoadingPage;
        static DefaultLoadingIndicator()
        {
            _syncObj = new object();
            _loadersCount = 0;
        }

        public DefaultLoadingIndicator(Mobile.Xamarin.Interfaces.ILoadingIndicatorService loadingIndicatorService) : base(loadingIndicatorService)
        {
            Interlocked.Increment(ref _loadersCount);

            ShowLoadingPage();
            // If a pop leaves something other than the LoadingPage on top while loading continues,
            // the handler pushes the page again.
            PopupNavigationService.PopupNavigationService.Instance.Popped += OnLoadingPagePopped;
        }

        private void OnLoadingPagePopped(object sender, PopupNavigationEventArgs e)
        {
            ShowLoadingPage();
        }

        public override void Dispose()
        {
            lock (_syncObj)
            {
                // Unsubscribing before the count drops keeps this instance from reacting to its
                // own pop below.
                PopupNavigationService.PopupNavigationService.Instance.Popped -= OnLoadingPagePopped;

                bool lastLoaderDisposed = Interlocked.Decrement(ref _loadersCount) == 0;
                if (lastLoaderDisposed && isLoadingPageVisible)
                    PopupNavigationService.PopupNavigationService.Instance.PopAsync(true);
            }

            base.Dispose();
        }

        private void ShowLoadingPage()
        {
            lock (_syncObj)
            {
                if (Interlocked.Read(ref _loadersCount) > 0 && !isLoadingPageVisible)
                    PopupNavigationService.PopupNavigationService.Instance.PushAsync(new LoadingPage(), true);
            }
        }
    }
}
