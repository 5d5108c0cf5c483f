// Stand-in for UnityEngine.Time: simulated time, advanced by Player.Frame (Engine.cs).
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time, s_delta, s_unscaledTime;
        internal static int s_frameCount;
        private static float s_timeScale = 1f;

        /// <summary>
        /// Internal here, whereas Unity's Time.time and Time.unscaledTime are public.
        /// </summary>
        internal static float time => (float)s_time;
        public static float deltaTime => (float)s_delta;
        internal static float unscaledTime => (float)s_unscaledTime;
        public static float timeScale { get => s_timeScale; set => s_timeScale = value < 0 ? 0 : value; }

        internal static void Reset()
        {
            s_time = s_delta = s_unscaledTime = 0;
            s_frameCount = 0;
            s_timeScale = 1f;
        }
    }
}
