/*
 * Reports handled exceptions to App Center Crashes, tagged with the calling method's name that
 * CallerMemberName fills in. When Crashes is disabled, the exception is not recorded.
 */
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SelfServiceMonitor.Infrastructure.LoggerService
{
    public class AppCenterLoggerService : ILoggerService
    {
        public async Task LogException(Exception e, [CallerMemberName]string methodName = "")
        {
            if (await Crashes.IsEnabledAsync())
                Crashes.TrackError(e, new Dictionary<string, string>
                {
                    { "Method", methodName }
                });
        }
    }
}
