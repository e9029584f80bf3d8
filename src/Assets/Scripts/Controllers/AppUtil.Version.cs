using UnityEngine;

namespace DORLABEX.Util
{
    public static partial class AppUtil
    {
        /// <summary>
        /// 应用版本号
        /// </summary>
        public static string AppVersion => Application.version;
    }
}
