// Stand-in for UnityEngine.Time: simulated time, advanced by Player.Frame (Engine.cs).
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time, s_delta, s_unscaledTime, s_unscaledDelta, s_realtime;
        internal static int s_frameCount;
        private static float s_timeScale = 1f;

        public static float time => (float)s_time;
        public static double timeAsDouble => s_time;
        public static float deltaTime => (float)s_delta;
        public static float smoothDeltaTime => (float)s_delta;
        public static float unscaledTime => (float)s_unscaledTime;
        public static float unscaledDeltaTime => (float)s_unscaledDelta;
        public static float realtimeSinceStartup => (float)s_realtime;
        public static double realtimeSinceStartupAsDouble => s_realtime;
        public static int frameCount => s_frameCount;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => s_timeScale; set => s_timeScale = value < 0 ? 0 : value; }

        internal static void Reset()
        {
            s_time = s_delta = s_unscaledTime = s_unscaledDelta = s_realtime = 0;
            s_frameCount = 0;
            s_timeScale = 1f;
        }
    }
}
