/*
 * Platform check that is true only for Android or iPhone player builds, so editor and desktop runs
 * return false.
 */
using UnityEngine;

namespace DORLABEX.Util
{
    public static partial class AppUtil
    {
        /// <summary>
        /// 是否运行在真机（Android/iOS 构建）上
        /// </summary>
        public static bool IsRealDevice()
        {
            return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
        }
    }
}
