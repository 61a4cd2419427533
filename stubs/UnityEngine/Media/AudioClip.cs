// Stand-in for Unity's UnityEngine.AudioClip: a clip's samples and format; its length is samples / frequency.
// FromWav reads a clip from the bytes of a WAV file (the header gives the format and length).
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float[] m_data = new float[0];

        private AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public bool loadInBackground { get { return false; } }
        /// <summary>
        /// Always Loaded here, whatever the clip; in Unity a clip can also report Unloaded, Loading
        /// or Failed.
        /// </summary>
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public bool preloadAudioData { get { return true; } }

        /// <summary>
        /// stream is ignored, so the clip always holds all its samples in memory, unlike Unity,
        /// where stream true makes a streamed clip.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            clip.m_data = new float[lengthSamples * channels];
            return clip;
        }

        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }

        public bool GetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            int count = Math.Min(data.Length, m_data.Length - start);
            if (count > 0)
            {
                Array.Copy(m_data, start, data, 0, count);
            }
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            int count = Math.Min(data.Length, m_data.Length - start);
            if (count > 0)
            {
                Array.Copy(data, 0, m_data, start, count);
            }
            return true;
        }

        /// <summary>
        /// A clip from the bytes of a RIFF/WAVE file (PCM 8/16/32 bit or 32-bit float). Bytes that are not a WAV
        /// file give null.
        /// </summary>
        public static AudioClip FromWav(string name, byte[] bytes)
        {
            // Unity's AudioClip has no FromWav; this method exists only in this stub.
            if (bytes == null || bytes.Length < 12 || System.Text.Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF"
                || System.Text.Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE")
            {
                return null;
            }
            int format = 1, channels = 1, frequency = 44100, bits = 16;
            int pos = 12;
            while (pos + 8 <= bytes.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(bytes, pos, 4);
                int size = BitConverter.ToInt32(bytes, pos + 4);
                int body = pos + 8;
                if (id == "fmt " && body + 16 <= bytes.Length)
                {
                    format = BitConverter.ToInt16(bytes, body);
                    channels = BitConverter.ToInt16(bytes, body + 2);
                    frequency = BitConverter.ToInt32(bytes, body + 4);
                    bits = BitConverter.ToInt16(bytes, body + 14);
                }
                else if (id == "data")
                {
                    size = Math.Min(size, bytes.Length - body);
                    int bytesPerSample = Math.Max(1, bits / 8);
                    int frames = size / (bytesPerSample * Math.Max(1, channels));
                    var clip = Create(name, frames, channels, frequency, false);
                    for (int i = 0; i < frames * channels; i++)
                    {
                        int at = body + i * bytesPerSample;
                        switch (bits)
                        {
                            case 8: clip.m_data[i] = (bytes[at] - 128) / 128f; break;
                            case 16: clip.m_data[i] = BitConverter.ToInt16(bytes, at) / 32768f; break;
                            case 32: clip.m_data[i] = format == 3 ? BitConverter.ToSingle(bytes, at) : BitConverter.ToInt32(bytes, at) / 2147483648f; break;
                        }
                    }
                    return clip;
                }
                pos = body + size + (size & 1);
            }
            return null;
        }
    }

    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
}
