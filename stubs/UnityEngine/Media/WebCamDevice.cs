// Stand-in for Unity's UnityEngine.WebCamDevice: a camera's name and which way it faces.
namespace UnityEngine
{
    public struct WebCamDevice
    {
        internal string m_Name;
        internal bool m_IsFrontFacing;

        public string name { get { return m_Name; } }
        public bool isFrontFacing { get { return m_IsFrontFacing; } }
        public bool isAutoFocusPointSupported { get { return false; } }
        public string depthCameraName { get { return null; } }
    }
}
