/*
 * Forwards calls to static methods of one Android Java helper class, which is loaded lazily and
 * then reused. Each method passes its arguments by Java method name. MakeToast discards the Java
 * result and always returns an empty string.
 */
using UnityEngine;

namespace DORLABEX.Native
{
    public static class AndroidHelper
    {
        private static AndroidJavaClass _jcClass;

        private static AndroidJavaClass JcClass
        {
            get
            {
                // The Java class is looked up only while the cached reference is null, normally
                // once per run.
                if (_jcClass == null)
                {
                    _jcClass = new AndroidJavaClass("com.brivario.AndroidHelper");
                }
                return _jcClass;
            }
        }

        public static string MakeToast(string message)
        {
            JcClass.CallStatic<string>("makeToast", new object[] { message });
            return string.Empty;
        }
      

        public static string GetMetaData(string key)
        {
            return JcClass.CallStatic<string>("getMetaData", new object[] { key });
        }


        public static void Alert(string title, string message)
        {
            JcClass.CallStatic("showAlert", new object[] { title, message });
        }
    }
}
