// Stand-in for the Unity engine's console (UnityEngine.Debug): messages go to standard error, so the host's output
// stays its own. Drawing calls draw nothing.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        // Receives every message with its type; the console writer by default.
        public static Action<LogType, string> logHandler = (type, message) => Console.Error.WriteLine("[" + type + "] " + message);

        /// <summary>
        /// Always false in this stub, unlike Unity, which gives true in the Editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild => false;

        public static void Log(object message) => logHandler(LogType.Log, message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => logHandler(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => logHandler(LogType.Error, message?.ToString() ?? "Null");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => logHandler(LogType.Exception, exception?.ToString() ?? "Null");
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) logHandler(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) logHandler(LogType.Assert, message?.ToString()); }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which pauses the Editor.
        /// </summary>
        public static void Break() { }
    }
}
