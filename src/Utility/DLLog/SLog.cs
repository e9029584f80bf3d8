/*
 * Logging helpers that take their tag from the calling source file. The compiler fills
 * callerFilename through CallerFilePath, GetTag reduces it to the bare file name, and Error and
 * Exception forward that tag with the message to TLog. Each method carries Conditional attributes,
 * so a call, argument evaluation included, is compiled in only when the caller's build defines one
 * of the listed symbols.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace DORLABEX.Logging
{
    /// <summary> Log
    /// log所使用的标签，使用文件名，每个文件需要在模块内设置一个专用的标签
    /// 优势在于省去了 urls 和 urlWithParameter 函数再字符串中添加文件名
    /// 只需函数名，参数名，其他任意自定额的描述信息
    /// 两个地方可以定位到文件，一个log的标签，二个方便vs调试观察问题
    /// MethodBase.GetCurrentMethod 将会被废弃，StackTrace 的调用方式过于复杂
    /// 在UNITY_EDITOR运行时，必须采用简单的方式获取
    /// </summary>
    public static class SLog
    {
        /// <summary>
        /// Both slash kinds are searched because a caller path may use either one.
        /// </summary>
        static readonly char[] SEPERATORS = { '/', '\\' };
        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DEVELOPMENT_BUILD")]
        public static void Trace([CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilename = "")
        {
        }

        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DEVELOPMENT_BUILD")]
        public static void TraceWithArg(object message, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilename = "")
        {
        }

        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DEVELOPMENT_BUILD")]
        public static void Info(object message, [CallerFilePath] string callerFilename = "")
        {
        }

        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DEVELOPMENT_BUILD")]
        public static void Info(object message, UnityEngine.Object context, [CallerFilePath] string callerFilename = "")
        {
        }

        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DLLOG_W"), Conditional("DEVELOPMENT_BUILD")]
        public static void Warning(object message, [CallerFilePath] string callerFilename = "")
        {
        }

        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DLLOG_W"), Conditional("DEVELOPMENT_BUILD")]
        public static void Warning(object message, UnityEngine.Object context, [CallerFilePath] string callerFilename = "")
        {
        }

        /// <summary>
        /// Error-level calls also stay in iOS, Android and WebGL builds, not only in the editor and
        /// development builds.
        /// </summary>
        [Conditional("UNITY_EDITOR"), Conditional("UNITY_IOS"), Conditional("UNITY_ANDROID"), Conditional("UNITY_WEBGL"), Conditional("DEVELOPMENT_BUILD")]
        public static void Error(object message, [CallerFilePath] string callerFilename = "")
        {
            // Example: a call from Assets/Scripts/Net/Client.cs gets the tag Client.cs, which
            // TLog.Error prints as "[ERROR]#Client.cs# message".
            TLog.Error(GetTag(callerFilename), message);
        }

        [Conditional("UNITY_EDITOR"), Conditional("UNITY_IOS"), Conditional("UNITY_ANDROID"), Conditional("UNITY_WEBGL"), Conditional("DEVELOPMENT_BUILD")]
        public static void Error(object message, UnityEngine.Object context, [CallerFilePath] string callerFilename = "")
        {
            TLog.Error(GetTag(callerFilename), message, context);
        }

        [Conditional("UNITY_EDITOR"), Conditional("UNITY_IOS"), Conditional("UNITY_ANDROID"), Conditional("UNITY_WEBGL"), Conditional("DEVELOPMENT_BUILD")]
        public static void Exception(System.Exception exception, [CallerFilePath] string callerFilename = "")
        {
            // TLog.Exception writes the exception between begin and end lines that carry this tag.
            TLog.Exception(GetTag(callerFilename), exception);
        }

        /// <summary>
        /// Returns the text after the last slash or backslash; a null or empty path gives an empty
        /// tag.
        /// </summary>
        private static string GetTag(string filename)
        {
            if (!string.IsNullOrEmpty(filename))
            {
                var index = filename.LastIndexOfAny(SEPERATORS);
                // The test is index > 0, not >= 0: a path whose only separator is its first
                // character, such as "/Foo.cs", is returned whole.
                if (index > 0) return filename.Substring(index + 1);
                return filename;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
