// Stand-in for UnityEngine.Application (and its enums): an Android player whose data folder is Player.DataPath.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LowMemoryCallback();
        public static event LowMemoryCallback lowMemory;
        public static string persistentDataPath { get { Directory.CreateDirectory(Player.DataPath); return Player.DataPath; } }
        public static string version => "1.0";
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void OpenURL(string url) => Debug.Log("[Application] OpenURL " + url);
        public static void Quit() { Debug.Log("[Application] Quit"); Player.QuitRequested = true; }
        internal static void RaiseLowMemory() => lowMemory?.Invoke();
        internal static void ClearHandlers() { lowMemory = null; targetFrameRate = -1; backgroundLoadingPriority = ThreadPriority.Normal; }
    }
}
