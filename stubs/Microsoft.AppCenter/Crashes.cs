// Stands for Microsoft.AppCenter.Crashes: a crash-reporting service that keeps the reported errors in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        /// <summary>
        /// Off until the host turns it on, as the app never starts App Center.
        /// </summary>
        public static bool Enabled { get; set; }

        /// <summary>Every error tracked while enabled, with its properties.</summary>
        public static ConcurrentQueue<(Exception Error, IDictionary<string, string> Properties)> TrackedErrors { get; } = new();

        public static Task<bool> IsEnabledAsync() => Task.FromResult(Enabled);

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (Enabled)
                TrackedErrors.Enqueue((exception, properties));
        }
    }
}
