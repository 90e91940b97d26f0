// Stand-in for Unity's Debug and Debug.unityLogger: log lines go to stderr while unityLogger.logEnabled is true.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void Log(object message);
        void Log(LogType logType, object message);
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;

        public void Log(object message) => Log(LogType.Log, message);

        public void Log(LogType logType, object message)
        {
            if (!logEnabled) return;
            string tag = logType == LogType.Log ? "Log" : logType.ToString();
            Console.Error.WriteLine($"[{tag}] {message}");
        }
    }

    public static class Debug
    {
        static readonly Logger s_Logger = new Logger();

        public static ILogger unityLogger => s_Logger;

        public static bool isDebugBuild => false;

        public static void Log(object message) => s_Logger.Log(LogType.Log, message);
        public static void Log(object message, Object context) => s_Logger.Log(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => s_Logger.Log(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => s_Logger.Log(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => s_Logger.Log(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => s_Logger.Log(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => s_Logger.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => s_Logger.Log(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => s_Logger.Log(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => s_Logger.Log(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => s_Logger.Log(LogType.Exception, exception);

        public static void Assert(bool condition) { if (!condition) s_Logger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) s_Logger.Log(LogType.Assert, message); }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        /// <summary>Exceptions thrown by game code inside engine callbacks: always printed (even with logging off),
        /// so that failures never pass silently.</summary>
        internal static void ReportException(Exception e, string where)
        {
            Console.Error.WriteLine($"[Exception] {where}: {e}");
        }

        /// <summary>Errors found by the engine stand-in itself (bad Invoke name, coroutine on an inactive object, ...):
        /// always printed, like ReportException.</summary>
        internal static void EngineError(string message)
        {
            Console.Error.WriteLine($"[Error] {message}");
        }

        internal static void ResetLogger() { s_Logger.logEnabled = true; }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }
}
