// Stand-in for Unity's UnityEngine.Networking.DownloadHandler: holds the downloaded bytes.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_data;

        public bool isDone { get; internal set; }
        public string error { get; internal set; }

        public byte[] data { get { return GetData(); } }
        public string text { get { return GetText(); } }

        protected virtual byte[] GetData()
        {
            return m_data;
        }

        protected virtual string GetText()
        {
            var bytes = GetData();
            return bytes != null ? Encoding.UTF8.GetString(bytes) : "";
        }

        // Called once the whole body has arrived.
        internal virtual void Received(byte[] bytes)
        {
            m_data = bytes;
            isDone = true;
        }

        /// <summary>
        /// Does nothing in this stub, while Unity's Dispose frees the handler's native memory.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
