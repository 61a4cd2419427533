// Stand-in for the Unity engine (UnityEngine.Time): frame time of PlayerLoop. Every frame
// lasts 1/30 s; realtimeSinceStartup follows the frames too (unscaled), so runs repeat exactly.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time, s_unscaledTime;
        static float s_deltaTime, s_unscaledDeltaTime;
        static int s_frameCount;
        static float s_timeScale = 1f;

        public static float time { get { return (float)s_time; } }
        public static float timeSinceLevelLoad { get { return (float)(s_time - s_levelLoadTime); } }
        internal static double s_levelLoadTime;
        public static float deltaTime { get { return s_deltaTime; } }
        public static float unscaledTime { get { return (float)s_unscaledTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        public static float fixedDeltaTime { get; set; } = PlayerLoop.FrameTime;
        /// <summary>
        /// This stub gives the frame time here, unlike Unity, which advances fixedTime in
        /// fixedDeltaTime steps.
        /// </summary>
        public static float fixedTime { get { return (float)s_time; } }
        /// <summary>
        /// This stub returns the last frame's scaled delta with no smoothing, unlike Unity, which
        /// smooths it over several frames.
        /// </summary>
        public static float smoothDeltaTime { get { return s_deltaTime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }
        public static double realtimeSinceStartupAsDouble { get { return s_unscaledTime; } }
        public static int frameCount { get { return s_frameCount; } }
        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float dt)
        {
            s_frameCount++;
            s_unscaledDeltaTime = dt;
            s_deltaTime = dt * s_timeScale;
            s_unscaledTime += dt;
            s_time += s_deltaTime;
        }

        internal static void ResetTime()
        {
            s_time = s_unscaledTime = s_levelLoadTime = 0;
            s_deltaTime = s_unscaledDeltaTime = 0f;
            s_frameCount = 0;
            s_timeScale = 1f;
        }
    }
}
