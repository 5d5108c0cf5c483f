// Stand-in for UnityEngine.Random, Screen, SleepTimeout and QualitySettings: a phone-shaped screen of
// 1080 x 1920 and random numbers from System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_Random = new System.Random();

        /// A float in [min, max], both ends included.
        public static float Range(float min, float max) => min + (float)(s_Random.NextDouble() * (max - min));

        /// An int in [min, max), max excluded (min when they are equal).
        public static int Range(int min, int max) => min == max ? min : min < max ? s_Random.Next(min, max) : s_Random.Next(max + 1, min + 1);

        /// A point inside the circle of radius 1.
        public static Vector2 insideUnitCircle
        {
            get
            {
                var angle = s_Random.NextDouble() * 2 * System.Math.PI;
                var radius = System.Math.Sqrt(s_Random.NextDouble());
                return new Vector2((float)(radius * System.Math.Cos(angle)), (float)(radius * System.Math.Sin(angle)));
            }
        }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        internal const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
