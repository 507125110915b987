/*
 * Logs exceptions asynchronously; CallerMemberName fills in the calling member's name
 * automatically.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SelfServiceMonitor.Infrastructure.LoggerService
{
    public interface ILoggerService
    {
        Task LogException(Exception e, [CallerMemberName] string methodName = "");
    }
}
