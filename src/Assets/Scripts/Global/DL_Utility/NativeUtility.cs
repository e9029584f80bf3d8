using System.Diagnostics;
using DORLABEX.Logging;
using DORLABEX.Native;
using UnityEngine;

namespace DORLABEX.Util
{
    public static class NativeUtility
    {
        [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public static void MakeToast(string message, float duration)
        {
#if UNITY_EDITOR
            TLog.Info("NativeUtility", "Generally this method would make a toast, but here we don't support it.");
#else
            AndroidHelper.MakeToast(message);
#endif
        }
        
        /// <summary>
        /// Read the specified name from Keychain.
        /// iOS ONLY
        /// </summary>
        public static string ReadKeychain (string name) {
            return string.Empty;
        }

        /// <summary>
        /// Android ONLY, invokes AlertDialog中的默认对话框
        /// </summary>
        public static void Alert(string title, string message)
        {
            AndroidHelper.Alert(title, message);
        }
    }
}
