// Plain stand-in of Unity's audio: AudioClip (name and length, WAV headers read), AudioSource (records each play, times isPlaying by Time.time), AudioListener, AudioMixerGroup.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip() { }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }

        // For Resources.Load: a clip named after the file; a WAV file gives its length, any other file counts as 1 second.
        internal static AudioClip FromFile(string path)
        {
            return new AudioClip { name = Path.GetFileNameWithoutExtension(path), length = WavLength(path) ?? 1f };
        }

        static float? WavLength(string path)
        {
            try
            {
                using (var reader = new BinaryReader(File.OpenRead(path)))
                {
                    Stream s = reader.BaseStream;
                    if (s.Length < 12 || Tag(reader) != "RIFF") return null;
                    reader.ReadUInt32();
                    if (Tag(reader) != "WAVE") return null;
                    uint byteRate = 0;
                    while (s.Position + 8 <= s.Length)
                    {
                        string id = Tag(reader);
                        long size = reader.ReadUInt32();
                        long next = s.Position + size + (size & 1);
                        if (id == "fmt " && size >= 16)
                        {
                            reader.ReadBytes(8);
                            byteRate = reader.ReadUInt32();
                        }
                        else if (id == "data")
                        {
                            if (byteRate == 0) return null;
                            size = Math.Min(size, s.Length - s.Position);
                            return (float)((double)size / byteRate);
                        }
                        s.Position = next;
                    }
                }
            }
            catch (IOException) { }
            return null;
        }

        static string Tag(BinaryReader reader) { return Encoding.ASCII.GetString(reader.ReadBytes(4)); }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float started;
        float oneShotEnd = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool ignoreListenerPause { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        // Playing until the clip's length (at this pitch) has passed in Time.time, for as long as it loops, or while a one-shot sounds.
        public bool isPlaying
        {
            get
            {
                bool main = playing && clip != null && (loop || Elapsed() < clip.length);
                return main || Time.time < oneShotEnd;
            }
        }

        float Speed() { return Math.Abs(pitch); }
        float Elapsed() { return (Time.time - started) * Speed(); }

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play()
        {
            if (clip == null || !CanPlay()) return;
            playing = true;
            started = Time.time;
            UnityHost.Host.Write("play", clip.name);
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay()) return;
            float end = Time.time + (Speed() > 0f ? clip.length / Speed() : float.PositiveInfinity);
            oneShotEnd = Math.Max(oneShotEnd, end);
            UnityHost.Host.Write("play", clip.name);
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (!playing) return;
            playing = false;
        }
    }

    public class AudioListener : Behaviour
    {
        /// <summary>
        /// Setting pause changes no source in this stub, because isPlaying and Play never read it,
        /// while Unity pauses every source whose ignoreListenerPause is false.
        /// </summary>
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
