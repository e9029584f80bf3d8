// Stand-in for UnityEngine (Unity engine): Debug logging (stderr as "[Type] message", every line to Host.onLog).
using System;

namespace UnityEngine
{
    public static partial class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context object is ignored; in Unity it only links the message to that object in the
        /// Editor console.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            // Turning logEnabled off only silences stderr here, and Host.Log still gets every
            // message; Unity's logger drops the message entirely.
            if (unityLogger.logEnabled)
                Console.Error.WriteLine("[" + type + "] " + text);
            Host.Log(type, text);
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }
}
