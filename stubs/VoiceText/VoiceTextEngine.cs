// Stands in for the VoiceText speech synthesizer (a native plug-in with its voice database).
// A synthesized voice is a WAV file of silence, 16 kHz mono 16-bit, 0.08 s per character of
// the text.
using System;
using System.IO;
using System.Text;

namespace VoiceTextSdk
{
    public static class VoiceTextEngine
    {
        public const int SampleRate = 16000;
        public const float SecondsPerCharacter = 0.08f;

        /// <summary>True once the voice database is loaded.</summary>
        public static bool IsDBLoaded { get; private set; }

        /// <summary>Loads the voice database.</summary>
        public static bool LoadDB()
        {
            IsDBLoaded = true;
            return true;
        }

        /// <summary>Releases the voice database.</summary>
        public static void UnloadDB()
        {
            IsDBLoaded = false;
        }

        /// <summary>Length in seconds of the voice for a text.</summary>
        public static float VoiceLength(string text)
        {
            return (text ?? "").Length * SecondsPerCharacter;
        }

        /// <summary>
        /// Synthesizes the text in the speaker's voice into a WAV file. False for an empty text.
        /// </summary>
        public static bool Synthesize(string speaker, string text, string wavPath)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            int samples = (int)(VoiceLength(text) * SampleRate);
            int dataBytes = samples * 2;
            Directory.CreateDirectory(Path.GetDirectoryName(wavPath));
            using (var stream = new FileStream(wavPath, FileMode.Create))
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + dataBytes);
                writer.Write(Encoding.ASCII.GetBytes("WAVE"));
                writer.Write(Encoding.ASCII.GetBytes("fmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(SampleRate);
                writer.Write(SampleRate * 2);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(dataBytes);
                writer.Write(new byte[dataBytes]);
            }
            return true;
        }
    }
}
