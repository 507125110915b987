// Stands for Xamarin.Essentials.FileSystem: the app's data folder, which the host may point elsewhere.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        private static string _appDataDirectory;

        /// <summary>
        /// The app's private data folder: set by the host, else SSM_APP_DATA, else a folder under the temp folder.
        /// </summary>
        public static string AppDataDirectory
        {
            get
            {
                if (_appDataDirectory != null)
                    return _appDataDirectory;
                var env = Environment.GetEnvironmentVariable("SSM_APP_DATA");
                return string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "SelfServiceMonitor") : env;
            }
            set => _appDataDirectory = value;
        }
    }
}
