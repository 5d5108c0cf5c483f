// Stand-in for UnityEngine.Debug: writes to the console (and to Player.Logged).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool Quiet { get; set; }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("warning: ", message);
        public static void LogError(object message) => Write("error: ", message);
        public static void LogException(Exception exception) => Write("exception: ", exception);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        private static void Write(string prefix, object message)
        {
            var line = prefix + message;
            Player.Log(line);
            if (!Quiet) Console.WriteLine(line);
        }
    }
}
