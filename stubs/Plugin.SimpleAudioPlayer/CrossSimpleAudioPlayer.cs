// Stands for Plugin.SimpleAudioPlayer's shared player: keeps the loaded sound and records each play; no audio out.
using System.Collections.Generic;
using System.IO;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        bool Load(Stream audioStream);

        void Play();
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer Current { get; } = new RecordingAudioPlayer();
    }

    public class RecordingAudioPlayer : ISimpleAudioPlayer
    {
        private readonly List<byte[]> _played = new List<byte[]>();
        private byte[] _loaded;

        /// <summary>The sounds played so far, oldest first.</summary>
        public IReadOnlyList<byte[]> Played
        {
            get { lock (_played) return _played.ToArray(); }
        }

        /// <summary>Copies the stream, since callers dispose it right after playing.</summary>
        public bool Load(Stream audioStream)
        {
            using var copy = new MemoryStream();
            audioStream.CopyTo(copy);
            _loaded = copy.ToArray();
            return _loaded.Length > 0;
        }

        /// <summary>Nothing loaded means nothing to play.</summary>
        public void Play()
        {
            if (_loaded == null)
                return;
            lock (_played) _played.Add(_loaded);
        }
    }
}
