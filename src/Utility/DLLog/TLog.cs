/*
 * Tagged logging: each method places the tag between "#" signs after a level marker such as
 * [ERROR], and the error methods hand the result to Log, which writes to the Unity console. Every
 * method carries Conditional attributes, so calls compile in only under the listed symbols. The
 * error and exception methods are also kept for UNITY_IOS, UNITY_ANDROID and UNITY_WEBGL, and the
 * Log methods they call carry the same conditions again.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace DORLABEX.Logging
{
    public static class TLog
    {
        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DEVELOPMENT_BUILD")]
        public static void Trace(string tag, [CallerMemberName] string callerMemberName = "")
        {
            string.Format("[TRACE]#{0}# {1}", tag, callerMemberName);
        }

        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DEVELOPMENT_BUILD")]
        public static void TraceWithArg(string tag, object message, [CallerMemberName] string callerMemberName = "")
        {
            string.Format("[TRACE]#{0}# {1} {2}", tag, callerMemberName, message);
        }

        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DEVELOPMENT_BUILD")]
        public static void Info(string tag, object message)
        {
            string.Format("[INFO]#{0}# {1}", tag, message);
        }

        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DEVELOPMENT_BUILD")]
        public static void Info(string tag, object message, UnityEngine.Object context)
        {
            string.Format("[INFO]#{0}# {1}", tag, message);
        }

        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DEVELOPMENT_BUILD")]
        public static void InfoFormat(string tag, string format, params object[] args)
        {
            string.Format("[INFO]#{0}# {1}", tag, format);
        }

        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DLLOG_W"), Conditional("DEVELOPMENT_BUILD")]
        public static void Warning(string tag, object message)
        {
            string.Format("[WARNING]#{0}# {1}", tag, message);
        }

        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DLLOG_W"), Conditional("DEVELOPMENT_BUILD")]
        public static void Warning(string tag, object message, UnityEngine.Object context)
        {
            string.Format("[WARNING]#{0}# {1}", tag, message);
        }

        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DLLOG_W"), Conditional("DEVELOPMENT_BUILD")]
        public static void WarningFormat(string tag, string format, params object[] args)
        {
            string.Format("[WARNING]#{0}# {1}", tag, format);
        }

        [Conditional("UNITY_EDITOR"), Conditional("UNITY_IOS"), Conditional("UNITY_ANDROID"), Conditional("UNITY_WEBGL"), Conditional("DEVELOPMENT_BUILD")]
        public static void Error(string tag, object message)
        {
            // Example: tag "Net" and message "timeout" become "[ERROR]#Net# timeout"; a null
            // message formats as empty text.
            Log.Error(string.Format("[ERROR]#{0}# {1}", tag, message));
        }

        [Conditional("UNITY_EDITOR"), Conditional("UNITY_IOS"), Conditional("UNITY_ANDROID"), Conditional("UNITY_WEBGL"), Conditional("DEVELOPMENT_BUILD")]
        public static void Error(string tag, object message, UnityEngine.Object context)
        {
            // The context object goes on to Log.Error, so the console entry can point at that
            // Unity object.
            Log.Error(string.Format("[ERROR]#{0}# {1}", tag, message), context);
        }

        [Conditional("UNITY_EDITOR"), Conditional("UNITY_IOS"), Conditional("UNITY_ANDROID"), Conditional("UNITY_WEBGL"), Conditional("DEVELOPMENT_BUILD")]
        public static void ErrorFormat(string tag, string format, params object[] args)
        {
            // Only tag and format are merged here, producing a new format string such as
            // "[ERROR]#Net# code {0}". The args are applied afterwards by Log.ErrorFormat, so a
            // brace in the tag is read as part of that format.
            Log.ErrorFormat(string.Format("[ERROR]#{0}# {1}", tag, format), args);
        }

        [Conditional("UNITY_EDITOR"), Conditional("UNITY_IOS"), Conditional("UNITY_ANDROID"), Conditional("UNITY_WEBGL"), Conditional("DEVELOPMENT_BUILD")]
        public static void Exception(string tag, System.Exception exception)
        {
            // The exception is logged on its own between two marker lines, giving three separate
            // console entries. Begin and End show where the entries for this tag start and stop.
            Log.ErrorFormat("[EXCEPTION]#{0}# Begin", tag);
            // Log.Exception passes the exception object itself, so the console entry carries the
            // exception's own stack trace.
            Log.Exception(exception);
            Log.ErrorFormat("[EXCEPTION]#{0}# End", tag);
        }
    }
}
