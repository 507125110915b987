/*
 * Attaches tenant and store context to each Sentry event before it is sent. The tenant id is read
 * from application properties and the current store number from app state at the moment each event
 * is processed.
 */
using System.Globalization;
using Mobile.Xamarin.FreshMvvm.Extensions;
using Sentry;
using Sentry.Extensibility;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.AppState;

namespace SelfServiceMonitor.Infrastructure.Telemetry
{
    public class SentryMonitorAppEventProcessor : ISentryEventProcessor
    {
        private readonly IApplicationProperties _appProperties;
        private readonly IAppState _appState;

        public SentryMonitorAppEventProcessor(IApplicationProperties appProperties, IAppState appState)
        {
            _appProperties = appProperties;
            _appState = appState;
        }

        public SentryEvent Process(SentryEvent @event)
        {
            @event.SetTag("TenantId", _appProperties.GetProperty(ApplicationPropertyKeys.TenantId, default(string)));
            @event.SetExtra("StoreNumber", _appState.CurrentStore.Get()?.StoreNo.ToString(CultureInfo.InvariantCulture));
            // Returning the event rather than null keeps it from being dropped.
            return @event;
        }
    }
}
