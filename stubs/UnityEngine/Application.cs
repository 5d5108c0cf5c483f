// Stand-in for UnityEngine.Application (and its enums): an Android player whose data folder is Player.DataPath.
using System.IO;

namespace UnityEngine
{
    public enum ThreadPriority { Low = 0, Normal = 2 }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public delegate void LowMemoryCallback();
        public static event LowMemoryCallback lowMemory;
        public static string persistentDataPath { get { Directory.CreateDirectory(Player.DataPath); return Player.DataPath; } }
        /// <summary>
        /// Fixed here; Unity returns the project's version.
        /// </summary>
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Only logs the address here, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[Application] OpenURL " + url);
        internal static void ClearHandlers() { lowMemory = null; targetFrameRate = -1; backgroundLoadingPriority = ThreadPriority.Normal; }
    }
}
