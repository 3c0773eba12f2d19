// Stand-in for Plugin.SimpleAudioPlayer, the phone's sound output, which no registry here serves.
// It takes in the stream it is given and plays only what was loaded; no sound leaves the machine.
using System.IO;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        bool IsPlaying { get; }
        bool Load(Stream audioStream);
        void Play();
        void Stop();
    }

    public class SimpleAudioPlayer : ISimpleAudioPlayer
    {
        byte[] loaded;

        public bool IsPlaying { get; private set; }

        public bool Load(Stream audioStream)
        {
            Stop();
            loaded = null;
            if (audioStream == null)
            {
                return false;
            }

            var buffer = new MemoryStream();
            audioStream.CopyTo(buffer);
            loaded = buffer.ToArray();
            return loaded.Length > 0;
        }

        public void Play()
        {
            IsPlaying = loaded != null && loaded.Length > 0;
        }

        public void Stop()
        {
            IsPlaying = false;
        }
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer Current { get; } = new SimpleAudioPlayer();
    }
}
