// Stand-in for UnityEngine.Time: simulated time, advanced by EngineLoop.RunFrame (1/Application.targetFrameRate per frame).
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time, s_unscaled;
        static float s_delta, s_unscaledDelta, s_timeScale = 1f, s_fixedDelta = 0.02f;
        static int s_frame;

        public static float time { get { return (float)s_time; } }
        public static float deltaTime { get { return s_delta; } }
        public static float smoothDeltaTime { get { return s_delta; } }
        public static float unscaledTime { get { return (float)s_unscaled; } }
        public static float unscaledDeltaTime { get { return s_unscaledDelta; } }
        /// <summary>
        /// Unlike Unity, which reports real wall-clock seconds here, this stub returns simulated
        /// unscaled time. In the same way, smoothDeltaTime above is the raw deltaTime rather than a
        /// smoothed one.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_unscaled; } }
        public static float fixedTime { get { return (float)s_time; } }
        public static float timeSinceLevelLoad { get { return (float)s_time; } }
        public static int frameCount { get { return s_frame; } }
        public static float timeScale { get { return s_timeScale; } set { s_timeScale = value < 0f ? 0f : value; } }
        public static float fixedDeltaTime { get { return s_fixedDelta; } set { s_fixedDelta = value; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        /// <summary>Seconds one frame lasts: 1/Application.targetFrameRate (30 frames a second when that is not set).</summary>
        internal static float FrameLength
        {
            get { int fps = Application.targetFrameRate; return 1f / (fps > 0 ? fps : 30); }
        }

        internal static void Advance()
        {
            s_frame++;
            s_unscaledDelta = FrameLength;
            s_delta = s_unscaledDelta * s_timeScale;
            s_unscaled += s_unscaledDelta;
            s_time += s_delta;
        }

        internal static void Reset()
        {
            s_time = s_unscaled = 0;
            s_delta = s_unscaledDelta = 0f;
            s_timeScale = 1f;
            s_fixedDelta = 0.02f;
            s_frame = 0;
        }
    }
}
