// Stand-in for UnityEngine.Debug: log lines to Console.Out; drawing helpers draw nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message ?? "Null"); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + (message ?? "Null")); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + (message ?? "Null")); }
        /// <summary>
        /// Prints the exception text to standard output; Unity logs it as an error.
        /// </summary>
        public static void LogException(Exception exception) { Console.Out.WriteLine("Exception: " + exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }
}
