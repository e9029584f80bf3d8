using System.Diagnostics;
using UnityEngine;

namespace DORLABEX.Logging
{
    /// <summary>
    /// Every method is [Conditional], so a call and the evaluation of its arguments vanish unless a
    /// listed symbol is defined. The symbols are checked where the call is compiled, not in this
    /// file.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Log by default.
        /// </summary>
        public static LogLevel logLevel
        {
            get
            {
                return LogLevel.NONE;
            }
        }

        /// <summary>
        /// Logs message to the Unity Console.
        /// </summary>
        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DEVELOPMENT_BUILD")]
        public static void Info(object message)
        {
            UnityEngine.Debug.Log(message);
        }

        /// <summary>
        /// Logs message to the Unity Console.
        /// </summary>
        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DEVELOPMENT_BUILD")]
        public static void Info(object message, UnityEngine.Object context)
        {
            UnityEngine.Debug.Log(message, context);
        }

        /// <summary>
        /// A variant of Debug.Log that logs an info message to the console.
        /// </summary>
        /// <param name="format">A composite format string.</param>
        /// <param name="args">Format arguments.</param>
        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DEVELOPMENT_BUILD")]
        public static void InfoFormat(string format, params object[] args)
        {
            UnityEngine.Debug.LogFormat(format, args);
        }

        /// <summary>
        /// Logs message to the Unity Console that has a warning icon.
        /// </summary>
        /// <param name="message">String or object to be converted to string representation for display.</param>
        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DLLOG_W"), Conditional("DEVELOPMENT_BUILD")]
        public static void Warning(object message)
        {
            UnityEngine.Debug.LogWarning(message);
        }

        /// <summary>
        /// Logs message to the Unity Console that has a warning icon.
        /// </summary>
        /// <param name="message">String or object to be converted to string representation for display.</param>
        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DLLOG_W"), Conditional("DEVELOPMENT_BUILD")]
        public static void Warning(object message, UnityEngine.Object context)
        {
            UnityEngine.Debug.LogWarning(message, context);
        }

        /// <summary>
        /// A variant of Debug.Log that logs a warning message to the console.
        /// </summary>
        /// <param name="format">A composite format string.</param>
        /// <param name="args">Format arguments.</param>       
        [Conditional("UNITY_EDITOR"), Conditional("DLLOG_I"), Conditional("DLLOG_W"), Conditional("DEVELOPMENT_BUILD")]
        public static void WarningFormat(string format, params object[] args)
        {
            UnityEngine.Debug.LogWarningFormat(format, args);
        }

        /// <summary>
        /// A variant of Debug.Log that logs an error message to the console.
        /// </summary>
        /// <param name="exception">Runtime Exception.</param>       
        [Conditional("UNITY_EDITOR"), Conditional("UNITY_IOS"), Conditional("UNITY_ANDROID"), Conditional("UNITY_WEBGL"), Conditional("DEVELOPMENT_BUILD")]
        public static void Exception(System.Exception exception)
        {
            UnityEngine.Debug.LogException(exception);
        }

        /// <summary>
        /// A variant of Debug.Log that logs an error message to the console.
        /// </summary>
        /// <param name="exception">Runtime Exception.</param> 
        [Conditional("UNITY_EDITOR"), Conditional("UNITY_IOS"), Conditional("UNITY_ANDROID"), Conditional("UNITY_WEBGL"), Conditional("DEVELOPMENT_BUILD")]
        public static void Exception(System.Exception exception, UnityEngine.Object context)
        {
            UnityEngine.Debug.LogException(exception, context);
        }
        
        /// <summary>
        /// A variant of Debug.Log that logs an error message to the console.
        /// </summary>
        /// <param name="message">String or object to be converted to string representation for display.</param>
        [Conditional("UNITY_EDITOR"), Conditional("UNITY_IOS"), Conditional("UNITY_ANDROID"), Conditional("UNITY_WEBGL"), Conditional("DEVELOPMENT_BUILD")]
        public static void Error(object message)
        {
            UnityEngine.Debug.LogError(message);
        }

        /// <summary>
        /// A variant of Debug.Log that logs an error message to the console.
        /// </summary>
        /// <param name="message">String or object to be converted to string representation for display.</param>
        [Conditional("UNITY_EDITOR"), Conditional("UNITY_IOS"), Conditional("UNITY_ANDROID"), Conditional("UNITY_WEBGL"), Conditional("DEVELOPMENT_BUILD")]
        public static void Error(object message, UnityEngine.Object context)
        {
            UnityEngine.Debug.LogError(message, context);
        }

        /// <summary>
        /// A variant of Debug.Log that logs an error message to the console.
        /// </summary>
        /// <param name="format">A composite format string.</param>
        /// <param name="args">Format arguments.</param>       
        [Conditional("UNITY_EDITOR"), Conditional("UNITY_IOS"), Conditional("UNITY_ANDROID"), Conditional("UNITY_WEBGL"), Conditional("DEVELOPMENT_BUILD")]
        public static void ErrorFormat(string format, params object[] args)
        {
            UnityEngine.Debug.LogErrorFormat(format, args);
        }
    }
}
