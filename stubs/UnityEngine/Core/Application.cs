// Stand-in for the Unity engine (UnityEngine.Application, Screen, SystemInfo): the player's
// settings on this machine. Data folders sit under GAME_DATA_DIR (default: "game-data" in the
// system temp folder). OpenURL opens nothing: it records the address (OpenedURL) and logs it.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage { English = 10, Japanese = 22, Unknown = 42 }

    public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Action<bool> focusChanged;

        /// <summary>Last address given to OpenURL (host API).</summary>
        public static string OpenedURL { get; private set; }
        /// <summary>Set once Quit() was called (host API).</summary>
        public static bool QuitRequested { get; private set; }

        static string Root
        {
            get
            {
                var d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                return string.IsNullOrEmpty(d) ? Path.Combine(Path.GetTempPath(), "game-data") : d;
            }
        }

        static string Dir(string name)
        {
            var p = Path.Combine(Root, name);
            Directory.CreateDirectory(p);
            return p;
        }

        public static string persistentDataPath { get { return Dir("persistent"); } }
        public static string temporaryCachePath { get { return Dir("cache"); } }
        public static string streamingAssetsPath { get { return Dir("StreamingAssets"); } }
        public static string dataPath { get { return Dir("data"); } }

        /// <summary>
        /// Settable here, and isMobilePlatform follows it; Unity's platform is read-only and
        /// reports the running build.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "jp.co.project.english";
        public static string productName { get; set; } = "Project";
        public static string companyName { get; set; } = "Project";
        public static string unityVersion { get { return "2019.4.0f1"; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static ApplicationInstallMode installMode { get { return ApplicationInstallMode.DeveloperBuild; } }

        public static void OpenURL(string url)
        {
            OpenedURL = url;
            Debug.Log("[OpenURL] " + url);
        }

        public static void Quit() { Quit(0); }
        /// <summary>
        /// Only raises quitting and saves PlayerPrefs. The exit code is ignored and the process
        /// keeps running, where Unity ends the player. Later calls return at once until ResetState
        /// clears QuitRequested.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (QuitRequested) return;
            QuitRequested = true;
            quitting?.Invoke();
            PlayerPrefs.Save();
            Debug.Log("[app] quit");
        }

        /// <summary>
        /// Not a Unity API. Both events are raised on the calling thread, one after the other,
        /// while Unity raises logMessageReceived on the main thread only.
        /// </summary>
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        internal static void ResetState()
        {
            OpenedURL = null;
            QuitRequested = false;
            platform = RuntimePlatform.LinuxPlayer;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static bool fullScreen { get; set; } = true;
        /// <summary>
        /// The safe area is always the whole screen and the refresh rate a fixed 60, unlike Unity,
        /// which reports the device's values.
        /// </summary>
        public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        /// <summary>
        /// A fixed string, the same on every machine, unlike Unity's per-device identifier; the
        /// memory sizes below are fixed too.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "00000000000000000000000000000000"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static string graphicsDeviceName { get { return "None"; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }
}
