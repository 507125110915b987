// The phone host's console: starts the app on the phone and reads one command a line from standard input,
// printing the screen after each. Options: --data <dir> (the app's data folder), --tablet.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Environment.GetEnvironmentVariable("SSM_APP_DATA");
            var tablet = false;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--tablet") tablet = true;
            }
            data ??= Path.Combine(Path.GetTempPath(), "SelfServiceMonitor");
            data = Path.GetFullPath(data);
            // On Android the app's personal folder is its files folder.
            Environment.SetEnvironmentVariable("HOME", data);
            // .NET gives the personal folder as HOME/Documents, and only once it exists (the app writes Fatal.log there).
            Directory.CreateDirectory(Path.Combine(data, "Documents"));

            using var phone = new Phone(dataDirectory: data, tablet: tablet);
            Console.WriteLine(phone.Start());
            Console.WriteLine();

            // Lines are read on their own thread, so the phone keeps running (timers, pushes) while a person thinks.
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string l;
                while ((l = Console.ReadLine()) != null)
                    lines.Add(l);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!phone.Finished)
            {
                if (!lines.TryTake(out var line, 50))
                {
                    if (lines.IsCompleted)
                        line = "quit";
                    else
                    {
                        HeadlessAndroid.UiLoop.Main.RunPending();
                        continue;
                    }
                }
                Console.WriteLine("> " + line);
                Console.WriteLine(phone.Execute(line));
                Console.WriteLine();
            }
            return 0;
        }
    }
}
