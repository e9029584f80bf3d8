/*
 * Mirrors the native helper calls with fixed answers. IsNotchScreen returns 0, each
 * string-returning method returns an empty string, SetPref included, and MakeToast and Alert do
 * nothing, so callers get neutral values without any native call.
 */
namespace DORLABEX.Native
{
    public static class iOSHelper
    {
        public static int IsNotchScreen()
        {
            return 0;
        }

        public static string GetFromInfoPlist(string key)
        {
            return string.Empty;
        }

        public static void MakeToast(string message,float duration)
        {
        }

        public static string ReadKeychain(string name)
        {
            return string.Empty;
        }

        public static string GetPref(string key)
        {
            return string.Empty;
        }

        public static string SetPref(string key, string value)
        {
            return string.Empty;
        }

        public static void Alert(string title, string message)
        {
        }
    }
      
  }
