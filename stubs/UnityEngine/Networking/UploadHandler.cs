// Stand-in for Unity's UnityEngine.Networking.UploadHandler and UploadHandlerRaw: the request body and its type.
using System;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] m_data;

        public byte[] data { get { return m_data; } }
        public string contentType { get; set; }
        public float progress { get { return 1f; } }

        public virtual void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            m_data = data;
        }
    }
}
