// Stands for Xamarin.Essentials.MainThread: runs work on the Xamarin.Forms main thread (the platform's UI loop).
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static Task InvokeOnMainThreadAsync(Action action)
        {
            return InvokeOnMainThreadAsync(() =>
            {
                action();
                return Task.CompletedTask;
            });
        }

        // Runs at once when already on the main thread, else posts to it; the task ends when the work ends.
        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            if (!Device.IsInvokeRequired)
            {
                return funcTask();
            }

            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await funcTask();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }
    }
}
