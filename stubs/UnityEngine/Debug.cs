// Stand-in for UnityEngine.Debug: writes to the console (and to Player.Logged).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        /// <summary>
        /// Level becomes a text prefix; Unity passes a log type.
        /// </summary>
        public static void LogWarning(object message) => Write("warning: ", message);
        public static void LogError(object message) => Write("error: ", message);
        private static void Write(string prefix, object message)
        {
            var line = prefix + message;
            Player.Log(line);
            if (!Player.Quiet) Console.WriteLine(line);
        }
    }
}
