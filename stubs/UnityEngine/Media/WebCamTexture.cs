// Stand-in for Unity's UnityEngine.WebCamTexture: the device camera. The host shows the camera a picture by
// setting Frame (pixels, bottom row first, as GetPixels32 returns them) with FrameWidth and FrameHeight;
// SetDevices names the cameras (default: one back camera). Until a picture is shown a playing camera is
// 16x16 with no pixels yet, as Unity's is before its first frame.
namespace UnityEngine
{
    public sealed class WebCamTexture : Texture
    {
        public static Color32[] Frame;
        public static int FrameWidth;
        public static int FrameHeight;

        static WebCamDevice[] s_devices = MakeDevices("Back Camera");

        /// <summary>Names the cameras of this device; a name containing "Front" faces the user.</summary>
        public static void SetDevices(params string[] names)
        {
            s_devices = MakeDevices(names);
        }

        // Back to one back camera showing nothing (PlayerLoop.Reset).
        internal static void ResetState()
        {
            s_devices = MakeDevices("Back Camera");
            Frame = null;
            FrameWidth = 0;
            FrameHeight = 0;
        }

        static WebCamDevice[] MakeDevices(params string[] names)
        {
            var devices = new WebCamDevice[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                devices[i].m_Name = names[i];
                devices[i].m_IsFrontFacing = names[i].Contains("Front");
            }
            return devices;
        }

        public static WebCamDevice[] devices
        {
            get { return (WebCamDevice[])s_devices.Clone(); }
        }

        bool m_playing;

        public WebCamTexture() : this("", 0, 0, 0) { }
        public WebCamTexture(string deviceName) : this(deviceName, 0, 0, 0) { }
        public WebCamTexture(int requestedWidth, int requestedHeight) : this("", requestedWidth, requestedHeight, 0) { }
        public WebCamTexture(int requestedWidth, int requestedHeight, int requestedFPS) : this("", requestedWidth, requestedHeight, requestedFPS) { }
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight) : this(deviceName, requestedWidth, requestedHeight, 0) { }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = string.IsNullOrEmpty(deviceName) && s_devices.Length > 0 ? s_devices[0].name : deviceName;
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
            this.requestedFPS = requestedFPS;
        }

        public string deviceName { get; set; }
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        public float requestedFPS { get; set; }
        public bool isPlaying { get { return m_playing; } }
        /// <summary>
        /// Always 0 in this stub, while Unity reports how far the camera picture must be turned
        /// clockwise, often 90 or 270 on phones.
        /// </summary>
        public int videoRotationAngle { get { return 0; } }
        /// <summary>
        /// Always false in this stub, while Unity reports true on platforms whose camera picture
        /// arrives upside down.
        /// </summary>
        public bool videoVerticallyMirrored { get { return false; } }
        /// <summary>
        /// True on every frame while a picture is set, while Unity's is true only on frames in
        /// which a new camera frame arrived.
        /// </summary>
        public bool didUpdateThisFrame { get { return HasFrame; } }

        bool HasFrame { get { return m_playing && Frame != null && Frame.Length == FrameWidth * FrameHeight && FrameWidth > 0; } }

        /// <summary>
        /// The size comes only from FrameWidth and FrameHeight; requestedWidth and requestedHeight
        /// are ignored, while Unity uses them as a hint when choosing the camera resolution.
        /// </summary>
        public override int width
        {
            get { return HasFrame ? FrameWidth : 16; }
            set { }
        }

        public override int height
        {
            get { return HasFrame ? FrameHeight : 16; }
            set { }
        }

        public void Play()
        {
            m_playing = true;
        }

        public void Pause()
        {
            m_playing = false;
        }

        public void Stop()
        {
            m_playing = false;
        }

        public Color32[] GetPixels32()
        {
            return GetPixels32(null);
        }

        public Color32[] GetPixels32(Color32[] colors)
        {
            if (!HasFrame)
            {
                return colors ?? new Color32[width * height];
            }
            if (colors == null || colors.Length != Frame.Length)
            {
                colors = new Color32[Frame.Length];
            }
            System.Array.Copy(Frame, colors, Frame.Length);
            return colors;
        }

        public Color[] GetPixels()
        {
            var pixels = GetPixels32();
            var colors = new Color[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                colors[i] = pixels[i];
            }
            return colors;
        }
    }
}
