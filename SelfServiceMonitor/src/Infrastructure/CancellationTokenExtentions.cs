/*
 * Null-tolerant helpers that cancel or release a CancellationTokenSource and report success as a
 * bool instead of throwing. TryCancelAndDispose first calls TryCancel and then disposes.
 */
using System.Threading;

namespace SelfServiceMonitor.Infrastructure
{
    public static class CancellationTokenExtentions
    {
        public static bool TryCancelAndDispose(this CancellationTokenSource? cancellationTokenSource)
        {
            if (cancellationTokenSource == null)
                return false;

            // The cancel result is ignored, so a failed Cancel still goes on to Dispose, and only
            // a Dispose failure returns false.
            TryCancel(cancellationTokenSource);

            try
            {
                cancellationTokenSource.Dispose();
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static bool TryCancel(this CancellationTokenSource? cancellationTokenSource)
        {
            if (cancellationTokenSource == null)
                return false;

            try
            {
                cancellationTokenSource.Cancel();
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
