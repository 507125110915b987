// Stands for Xamarin.Essentials.SecureStorage: keeps the values in a JSON file in the app's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Keeps values as plain JSON in securestorage.json under FileSystem.AppDataDirectory, where
    /// Xamarin.Essentials uses the platform keystore or keychain; the file work runs synchronously
    /// under Gate, so each returned task is already complete.
    /// </summary>
    public static class SecureStorage
    {
        private static readonly object Gate = new object();

        private static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            lock (Gate)
            {
                return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            lock (Gate)
            {
                var values = Read();
                values[key] = value;
                Write(values);
            }
            return Task.CompletedTask;
        }

        /// <summary>True when the key was stored.</summary>
        public static bool Remove(string key)
        {
            lock (Gate)
            {
                var values = Read();
                if (!values.Remove(key))
                    return false;
                Write(values);
                return true;
            }
        }

        public static void RemoveAll()
        {
            lock (Gate)
            {
                if (File.Exists(FilePath))
                    File.Delete(FilePath);
            }
        }

        private static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        private static void Write(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(FileSystem.AppDataDirectory);
            var temp = FilePath + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(values));
            File.Move(temp, FilePath, true);
        }
    }
}
