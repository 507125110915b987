/*
 * Initializes the Sentry SDK for the current environment and then hooks Sentry into the app's
 * logger factory. The SDK step must come first, because the logger provider is told not to
 * initialize the SDK itself. Test runs skip both steps.
 */
using System;
using Microsoft.Extensions.Logging;
using Mobile.Xamarin.FreshMvvm.Extensions;
using Sentry;
using Sentry.Extensions.Logging;
using Sentry.Extensibility;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.ConfigurationService;
using ILoggerFactory = Microsoft.Extensions.Logging.ILoggerFactory;

namespace SelfServiceMonitor.Infrastructure.Telemetry
{
    public static class SentryTelemetry
    {
        public static void InitializeSentry(bool tests = false)
        {
            if (tests)
            {
                return;
            }

            InitSentrySdk();
            RegisterSentryLogger();
        }

        private static void InitSentrySdk()
        {
            var appProperties = FreshMvvm.FreshIOC.Container.Resolve<IApplicationProperties>();
            var appConfig = FreshMvvm.FreshIOC.Container.Resolve<IAppConfiguration>();
            string environment = appProperties.GetProperty(ApplicationPropertyKeys.CurrentEnvironment, Environment.Prod).ToString();

            SentryXamarin.Init(options =>
            {
                // The DSN is read per environment, for example "Prod:SentryDsn" for the default
                // environment, and the same name is reported as the event environment.
                options.Dsn = appConfig[$"{environment}:SentryDsn"];
                options.Environment = environment;
                options.AutoSessionTracking = true;
                options.CaptureFailedRequests = true;
                options.SendClientReports = true;
                options.StackTraceMode = StackTraceMode.Enhanced;
                // Roughly half of traced transactions are sampled.
                options.TracesSampleRate = 0.5;

                // Adds the ISentryEventProcessor resolved from the container, so events pass
                // through it before sending.
                options.AddEventProcessor(FreshMvvm.FreshIOC.Container.ResolveOptional<ISentryEventProcessor>());

                options.AddXamarinFormsIntegration();
            });
        }

        private static void RegisterSentryLogger()
        {
            var loggerFactory = FreshMvvm.FreshIOC.Container.Resolve<ILoggerFactory>();
            loggerFactory.AddSentry(options =>
            {
                // Only Warning and above become Sentry events or breadcrumbs; lower levels are
                // ignored by this provider.
                options.MinimumEventLevel = Microsoft.Extensions.Logging.LogLevel.Warning;
                options.MinimumBreadcrumbLevel = Microsoft.Extensions.Logging.LogLevel.Warning;
                // The SDK is already initialized by InitSentrySdk, which is why that call must run
                // before this one.
                options.InitializeSdk = false;
            });
        }
    }
}
