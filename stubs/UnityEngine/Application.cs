// Stand-in for UnityEngine (Unity engine): Application, Screen (1080 x 1920 portrait) and SystemInfo.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static partial class Application
    {
        /// <summary>
        /// Platform, version and screen size are fixed values here, whereas Unity reports the
        /// running device and the project's build settings.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static string version => "1.0.0";
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("CHEF_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ChefOfJalriDor");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
    }

    public static partial class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        public static int sleepTimeout { get; set; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static partial class SystemInfo
    {
        // 本机的稳定标识（机器名与用户名的散列）
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(h).ToLowerInvariant();
            }
        }
    }
}
