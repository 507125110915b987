// Stands for AsyncAwaitBestPractices' SafeFireAndForget: starts a task without awaiting it; a failure is
// reported to standard error and never reaches the caller.
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace AsyncAwaitBestPractices
{
    public static class SafeFireAndForgetExtensions
    {
        public static async void SafeFireAndForget(this Task task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"SafeFireAndForget: {e}");
                Debug.WriteLine(e);
            }
        }
    }
}
