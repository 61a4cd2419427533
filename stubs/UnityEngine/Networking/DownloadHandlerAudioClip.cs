// Stand-in for Unity's UnityEngine.Networking.DownloadHandlerAudioClip: makes an AudioClip of the body; a WAV
// body gives a clip whose format and length come from its header.
using System.IO;

namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly string m_url;
        readonly AudioType m_audioType;
        AudioClip m_clip;

        public DownloadHandlerAudioClip(string url, AudioType audioType)
        {
            m_url = url;
            m_audioType = audioType;
        }

        public bool streamAudio { get; set; }
        public bool compressed { get; set; }

        public AudioClip audioClip { get { return m_clip; } }

        internal override void Received(byte[] bytes)
        {
            base.Received(bytes);
            string name = Path.GetFileNameWithoutExtension(m_url ?? "");
            m_clip = AudioClip.FromWav(name, bytes);
            if (m_clip == null)
            {
                error = "Failed to decode " + m_audioType + " audio";
            }
        }

        public static AudioClip GetContent(UnityWebRequest www)
        {
            var handler = www.downloadHandler as DownloadHandlerAudioClip;
            return handler != null ? handler.audioClip : null;
        }
    }
}
