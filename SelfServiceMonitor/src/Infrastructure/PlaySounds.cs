/*
 * Gives feedback for an event by vibrating the device and then playing a matching mp3 that is
 * embedded in the app assembly. VibrateAndPlaySound picks the file name. PlaySound builds the
 * resource name and loads that resource into the shared player. GetStreamFromFile reads the
 * resource from the assembly.
 */
using System.IO;
using System.Reflection;
using Plugin.SimpleAudioPlayer;
using Xamarin.Essentials;

namespace SelfServiceMonitor.Infrastructure
{
    public static class PlaySounds
    {
        public static void VibrateAndPlaySound(SoundType soundType)
        {
            if (DeviceInfo.Platform == DevicePlatform.Unknown) // We're running on web
            {
                return;
            }

            Vibration.Vibrate();

            // Any value outside the two members gives null, so the device still vibrates but plays
            // nothing.
            var soundFileName = soundType switch
            {
                SoundType.Error => "Error.mp3",
                SoundType.NewControl => "NewControl.mp3",
                _ => null
            };

            if (soundFileName is not null)
            {
                PlaySound(soundFileName);
            }
        }

        private static void PlaySound(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return;
            }

            var simpleAudioPlayer = CrossSimpleAudioPlayer.Current;
            // Resource names are dotted paths, so Error becomes
            // "SelfServiceMonitor.Resources.Sounds.Error.mp3".
            using var stream = GetStreamFromFile($"SelfServiceMonitor.Resources.Sounds.{filename}");

            if (stream == null)
                return;

            simpleAudioPlayer.Load(stream);
            simpleAudioPlayer.Play();
        }

        private static Stream GetStreamFromFile(string filename)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            return assembly.GetManifestResourceStream(filename);
        }

        public enum SoundType
        {
            Error,
            NewControl
        }
    }
}
