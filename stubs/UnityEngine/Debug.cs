// Stand-in for Unity's Debug and Debug.unityLogger: log lines go to stderr while unityLogger.logEnabled is true.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;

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

        public static void Log(object message) => s_Logger.Log(LogType.Log, message);
        public static void LogWarning(object message) => s_Logger.Log(LogType.Warning, message);
        public static void LogError(object message) => s_Logger.Log(LogType.Error, message);

        public static void DrawLine(Vector3 start, Vector3 end) { }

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
        public UnityException(string message) : base(message) { }
    }
}
