/*
 * Sets up Application Insights telemetry, routes the app's ILogger output into it, and stamps each
 * telemetry item with device, version, session, tenant, store and user context.
 * InitializeAppInsights reads the current environment and its connection string from services in
 * the FreshIOC container. It builds a TelemetryConfiguration that carries the container's
 * ITelemetryInitializer and registers that configuration and a TelemetryClient back into the
 * container. It then adds a logger provider wrapped in a per-category level filter.
 * IApplicationProperties, IAppConfiguration, ITelemetryInitializer and ILoggerFactory must already
 * be registered before it runs.
 */
using System;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.Extensions.Logging.ApplicationInsights;
using Microsoft.Extensions.Options;
using Mobile.Xamarin.FreshMvvm.Extensions;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.ConfigurationService;
using Xamarin.Essentials;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using ILoggerFactory = Microsoft.Extensions.Logging.ILoggerFactory;
using ILoggerProvider = Microsoft.Extensions.Logging.ILoggerProvider;

namespace SelfServiceMonitor.Infrastructure.Telemetry
{
    public static class AppInsightsTelemetry
    {
        public static void InitializeAppInsights(bool tests = false)
        {
            // Test runs return before touching the container, so nothing is resolved or
            // registered.
            if (tests)
            {
                return;
            }

            IApplicationProperties appProperties = FreshMvvm.FreshIOC.Container.Resolve<IApplicationProperties>();
            IAppConfiguration appConfig = FreshMvvm.FreshIOC.Container.Resolve<IAppConfiguration>();
            // The environment name becomes the config key prefix: with the default
            // Environment.Prod, the lookup below reads "Prod:AppInsightsConnectionString".
            string environment = appProperties.GetProperty(ApplicationPropertyKeys.CurrentEnvironment, Environment.Prod).ToString();

            string appInsightsConnectionString = appConfig[$"{environment}:AppInsightsConnectionString"];
            // A missing, whitespace-only or REPLACE_WITH-prefixed connection string returns early,
            // so no configuration or client is registered and logging gets no Application Insights
            // provider.
            if (string.IsNullOrWhiteSpace(appInsightsConnectionString) ||
                appInsightsConnectionString.StartsWith("REPLACE_WITH", StringComparison.Ordinal))
            {
                return;
            }

            var telemetryConfiguration = new TelemetryConfiguration
            {
                ConnectionString = appInsightsConnectionString
            };
            // Only the one initializer resolved from the container is added, and it runs on every
            // item sent through this configuration.
            telemetryConfiguration.TelemetryInitializers.Add(FreshMvvm.FreshIOC.Container.Resolve<ITelemetryInitializer>());

            var telemetryClient = new TelemetryClient(telemetryConfiguration);

            // Later resolves of these types from the container get these same configured
            // instances.
            FreshMvvm.FreshIOC.Container.Register(telemetryConfiguration);
            FreshMvvm.FreshIOC.Container.Register(telemetryClient);

            var loggerFactory = FreshMvvm.FreshIOC.Container.Resolve<ILoggerFactory>();
            // The Application Insights provider shares the configuration built above and is
            // wrapped so its loggers drop low-level framework messages.
            loggerFactory.AddProvider(new LevelFilteringLoggerProvider(new ApplicationInsightsLoggerProvider(
                Microsoft.Extensions.Options.Options.Create(telemetryConfiguration),
                Microsoft.Extensions.Options.Options.Create(new ApplicationInsightsLoggerOptions()))));
        }

        /// <summary>
        /// Decorates another provider: each logger it creates forwards to the inner logger for the
        /// same category, with a minimum level chosen from the category name.
        /// </summary>
        private sealed class LevelFilteringLoggerProvider : ILoggerProvider
        {
            private readonly ILoggerProvider _inner;

            internal LevelFilteringLoggerProvider(ILoggerProvider inner)
            {
                _inner = inner;
            }

            public ILogger CreateLogger(string categoryName)
                => new LevelFilteringLogger(_inner.CreateLogger(categoryName), GetMinLevel(categoryName));

            public void Dispose() => _inner.Dispose();

            /// <summary>
            /// Categories starting with IdentityModel, Microsoft or System get Warning, matched
            /// ordinally and case-sensitively. Any other category, including null, gets
            /// Information. For example, an Information entry from Microsoft.Http is dropped, while
            /// one from SelfServiceMonitor.Sync passes.
            /// </summary>
            private static Microsoft.Extensions.Logging.LogLevel GetMinLevel(string? categoryName)
            {
                if (categoryName != null && (
                    categoryName.StartsWith("IdentityModel", StringComparison.Ordinal) ||
                    categoryName.StartsWith("Microsoft", StringComparison.Ordinal) ||
                    categoryName.StartsWith("System", StringComparison.Ordinal)))
                {
                    return Microsoft.Extensions.Logging.LogLevel.Warning;
                }

                return Microsoft.Extensions.Logging.LogLevel.Information;
            }

            private sealed class LevelFilteringLogger : ILogger
            {
                private readonly ILogger _inner;
                private readonly Microsoft.Extensions.Logging.LogLevel _minLevel;

                internal LevelFilteringLogger(ILogger inner, Microsoft.Extensions.Logging.LogLevel minLevel)
                {
                    _inner = inner;
                    _minLevel = minLevel;
                }

                public IDisposable BeginScope<TState>(TState state) => _inner.BeginScope(state);

                /// <summary>
                /// Both this filter and the inner logger must accept the level, so callers that
                /// check IsEnabled skip formatting work for dropped messages.
                /// </summary>
                public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel)
                    => logLevel >= _minLevel && _inner.IsEnabled(logLevel);

                public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, Microsoft.Extensions.Logging.EventId eventId,
                    TState state, Exception? exception, Func<TState, Exception?, string> formatter)
                {
                    // The level is checked again because callers may log without calling IsEnabled
                    // first; entries below the minimum are dropped silently.
                    if (logLevel >= _minLevel)
                    {
                        _inner.Log(logLevel, eventId, state, exception, formatter);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills context on items passing through the configuration built above. Device, OS and app
    /// version are overwritten on every item, while custom properties are set only for non-empty
    /// values.
    /// </summary>
    public class MonitorAppTelemetryInitializer : ITelemetryInitializer
    {
        private readonly IApplicationProperties _appProperties;
        private readonly IAppState _appState;
        /// <summary>
        /// Created once per initializer instance, so items it handles share one session id unless
        /// they already carry their own.
        /// </summary>
        private readonly string _sessionId = Guid.NewGuid().ToString();

        public MonitorAppTelemetryInitializer(IApplicationProperties appProperties, IAppState appState)
        {
            _appProperties = appProperties;
            _appState = appState;
        }

        public void Initialize(ITelemetry telemetry)
        {
            if (string.IsNullOrEmpty(telemetry.Context.Session.Id))
            {
                telemetry.Context.Session.Id = _sessionId;
            }

            telemetry.Context.Device.OperatingSystem = DeviceInfo.Platform.ToString();
            telemetry.Context.Device.OemName = DeviceInfo.Manufacturer;
            telemetry.Context.Device.Model = DeviceInfo.Model;
            telemetry.Context.Component.Version = AppInfo.VersionString;

            // The ?? operator does not compile with ISupportProperties due to the lack of variance: https://github.com/dotnet/csharplang/issues/1661
            if (telemetry is not ISupportProperties properties)
            {
                // Items without a property bag keep only the context set above.
                return;
            }

            AddPropertyIfNotEmpty(properties, "VersionCode", AppInfo.BuildString);
            AddPropertyIfNotEmpty(properties, "TenantId", _appProperties.GetProperty(ApplicationPropertyKeys.TenantId, default(string)));
            // With no current store, the null-conditional yields null and the property is skipped.
            // The store number is formatted with the invariant culture, so it does not vary by
            // device locale.
            AddPropertyIfNotEmpty(properties, "StoreNumber", _appState.CurrentStore.Get()?.StoreNo.ToString(System.Globalization.CultureInfo.InvariantCulture));
            AddPropertyIfNotEmpty(properties, "UserName", _appState.UserDetails.Get()?.Username);
        }

        /// <summary>
        /// Writes through the indexer, so an existing property of the same name is replaced; null
        /// or empty values leave the bag untouched.
        /// </summary>
        private static void AddPropertyIfNotEmpty(ISupportProperties telemetry, string name, string? value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                telemetry.Properties[name] = value;
            }
        }
    }
}
