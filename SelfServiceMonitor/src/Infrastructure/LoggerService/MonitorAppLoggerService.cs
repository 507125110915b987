/*
 * Records an exception with a method name and optional key/value pairs, sending it to App Center
 * Crashes when that service is enabled and always to the injected logger.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Logging;

namespace SelfServiceMonitor.Infrastructure.LoggerService
{
    public class MonitorAppLoggerService : ILoggerService
    {
        private readonly Microsoft.Extensions.Logging.ILogger _logger;

        public MonitorAppLoggerService(ILoggerFactory loggerFactory)
        {
            _logger = loggerFactory.CreateLogger<MonitorAppLoggerService>();
        }

        /// <summary>
        /// Interface calls forward here with no extra pairs, so only "Method" is recorded.
        /// </summary>
        Task ILoggerService.LogException(Exception e, string methodName) => LogException(e, methodName);

        public async Task LogException(Exception e, [CallerMemberName] string methodName = "", params (string, string)[] additionalData)
        {
            var properties = new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.Ordinal) { { "Method", methodName } };

            foreach (var data in additionalData)
            {
                // Add throws on a repeated key, including a pair named "Method".
                properties.Add(data.Item1, data.Item2);
            }

            if (await Crashes.IsEnabledAsync())
            {
                Crashes.TrackError(e, properties);
            }
            // Keys Method and Id give the template `Method: "{Method}";\nId: "{Id}"`; placeholders
            // take the values positionally, in the dictionary's shared key and value order.
            var exceptionString = "Exception occurred with following properties:\n" + string.Join(";\n", properties.Keys.Select(key => $"{key}: \"{{{key}}}\""));
            _logger.LogError(e, exceptionString, properties.Values.ToArray());
        }
    }
}
