/*
 * Static helpers for a Unity game: color and hex conversion, compact number and clock formatting,
 * screen aspect checks, distinct random integers, coordinate conversion between world, screen and
 * UGUI canvas space, projectile launch velocity, and toggling components and layers. The
 * coordinate helpers share two lazily cached cameras, MainCamera from Camera.main and UICamera
 * found by tag. World points go through MainCamera to screen pixels, then through a canvas camera
 * or UICamera into canvas space.
 */
using UnityEngine;
using System;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class DLUtils
{
    /// <summary>
    /// 游戏主相机
    /// </summary>
    private static Camera mainCamera;

    private static Camera _uiCamera;
    private static Camera MainCamera
    {
        get
        {
            // Unity's overloaded == treats a destroyed camera as null, so the cache refreshes from
            // Camera.main once the old camera is gone.
            if (null == mainCamera)
            {
                mainCamera = Camera.main;
            }
            return mainCamera;
        }
    }
    private static Camera UICamera
    {
        get
        {
            if (null == _uiCamera)
            {
                // Requires an active GameObject tagged UICamera, since FindWithTag returns null
                // when none is found.
                _uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
            }
            return _uiCamera;
        }
    }
    /// <summary>
    /// 将颜色转换为RRGGBBAA格式的字符串
    /// </summary>
    /// <param name="color">颜色对象</param>
    /// <returns>颜色的十六进制值</returns>
    public static string ColorToHex(Color color)
    {
        // Each channel is scaled from 0..1 to 0..255 and written as two uppercase hex digits, so
        // Color(1, 0.5, 0, 1) gives 255, 128, 0, 255 and "FF8000FF".
        int red = Mathf.RoundToInt(color.r * 255);
        int green = Mathf.RoundToInt(color.g * 255);
        int blue = Mathf.RoundToInt(color.b * 255);
        int alpha = Mathf.RoundToInt(color.a * 255);
        // The interpolated string is built first and then used as a format string; it holds only
        // hex digits, so Format returns it unchanged.
        return string.Format($"{red:X2}{green:X2}{blue:X2}{alpha:X2}");
    }

    /// <summary>
    /// RRGGBBAA格式的颜色字符串，转成Unity的Color
    /// </summary>
    public static Color HexToColor(string hex)
    {
        // Expects at least eight hex characters with no leading '#'; each pair is one channel, so
        // "80FF00FF" yields about (0.502, 1, 0, 1).
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        float fr = r / 255f;
        float fg = g / 255f;
        float fb = b / 255f;
        float fa = a / 255f;

        return new(fr, fg, fb, fa);
    }

    public static Color RGBTOUnityColor(float r, float g, float b, float a = 255f)
    {
        // Channels are on the 0..255 scale; the default alpha of 255 becomes 1, fully opaque.
        return new(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
    }


    public static string ConvertIntToString(int value, int digits = 2)
    {
        // Picks the largest power-of-1000 suffix below the value and rounds the quotient to digits
        // decimals: 1500 gives "1.5k", 1234567 gives "1.23m", and int.MaxValue gives "2.15b".
        // Values under 1000, negatives included, print whole.
        if (value < Math.Pow(10, 3))
        {
            return value.ToString("F0");
        }
        if (value < Math.Pow(10, 6))
        {
            return Math.Round(value / Math.Pow(10, 3), digits) + "k";
        }
        if (value < Math.Pow(10, 9))
        {
            return Math.Round(value / Math.Pow(10, 6), digits) + "m";
        }
        if (value < Math.Pow(10, 12))
        {
            return Math.Round(value / Math.Pow(10, 9), digits) + "b";
        }
        if (value < Math.Pow(10, 15))
        {
            return Math.Round(value / Math.Pow(10, 12), digits) + "t";
        }
        if (value < Math.Pow(10, 18))
        {
            return Math.Round(value / Math.Pow(10, 15), digits) + "q";
        }
        return Math.Round(value / Math.Pow(10, 18), digits) + "s";
    }
    /// <summary>
    /// Height at least 2.1 times width: 1080x2340 gives 2.17 and qualifies, 1080x1920 gives 1.78
    /// and does not.
    /// </summary>
    public static bool IsDonkeyFace => (float)Screen.height / Screen.width >= 2.1f;
    /// <summary>
    /// 获取当前屏幕尺寸
    /// </summary>
    public static Vector2 ScreenSize => new(Screen.width, Screen.height);

    /// <summary>
    /// 是否是ipad设备
    /// </summary>
    public static bool IsIpad => ScreenSize.y / ScreenSize.x < 1.5f;

    /// <summary>
    /// 获取随机的int数组
    /// <para>从minValue-maxValue，不重复</para>
    /// </summary>
    /// <param name="count"></param>
    /// <param name="minValue"></param>
    /// <param name="maxValue"></param>
    /// <returns></returns>
    public static int[] GetRandomArray(int count, int minValue, int maxValue)
    {
        int[] array = new int[count];
        var rand = new System.Random();
        int i=0;
        // Rejection sampling: each slot draws from minValue to maxValue inclusive (Next excludes
        // its upper bound, hence the +1), and a value already in an earlier slot is discarded by
        // i-- so the same slot draws again. count must not exceed maxValue - minValue + 1, or the
        // retries never find an unused value.
        for (; i < count; i++) {
            int rand_int = rand.Next(minValue, maxValue + 1);
            int total = 0;
            for (int j = 0; j < i; j++) {
                if (array[j]==rand_int) {
                    total++;
                }
            }
            if (total==0) {
                array[i] = rand_int;            
            }
            else {
                i--;
            }
        }
        return array;
    }
    #region UI坐标转换

    //世界物体->UI
    public static Vector3 WorldToUIPoint(Canvas canvas, Transform worldGo)
    {
        // The result is a world-space point on the canvas plane, not a local anchored position.
        Vector3 screenPos = MainCamera.WorldToScreenPoint(worldGo.position);
        return ScreenToUGUIPoint(canvas, screenPos);
    }
    public static Vector3 WorldToUIPoint(Canvas canvas, Vector3 pos)
    {
        Vector3 screenPos = MainCamera.WorldToScreenPoint(pos);
        return ScreenToUGUIPoint(canvas, screenPos);
    }

    /// <summary>
    /// 转换UI坐标到世界坐标
    /// </summary>
    /// <param name="canvas"></param>
    /// <param name="uiPostion"></param>
    /// <param name="camera"></param>
    /// <returns></returns>
    public static Vector3 UIScreenToWorldPoint(Canvas canvas, Vector3 uiPostion, Camera camera)
    {
        // Projects the UI element to screen pixels through the canvas camera, then sets depth 1 so
        // the result lies one unit in front of the target camera.
        uiPostion = canvas.worldCamera.WorldToScreenPoint(uiPostion);
        uiPostion.z = 1.0f;
        uiPostion = camera.ScreenToWorldPoint(uiPostion);
        return uiPostion;
    }

    //UI->屏幕
    public static Vector3 UGUIToScreenPoint(Canvas canvas, Vector3 UIPos)
    {
        return RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, UIPos);
    }
    //屏幕->UI
    public static Vector3 ScreenToUGUIPoint(Canvas canvas, Vector3 ScreenPos)
    {
        // Casts the screen point onto the canvas rectangle's plane; Unity treats a null
        // worldCamera, as on overlay canvases, as screen-space overlay. Vector3.zero is returned
        // when no plane point is found.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.transform as RectTransform, ScreenPos, canvas.worldCamera, out Vector3 point))
        {
            return point;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// 将当前世界位置转换到ui相机的位置上
    /// </summary>
    /// <param name="transform"></param>
    /// <returns></returns>
    public static Vector2 ConvertWorldPosToUICameraPos(Transform transform, Canvas canvas)
    {
        // The result is local to the canvas root RectTransform, measured from its pivot.
        Vector2 tempScreenPos = RectTransformUtility.WorldToScreenPoint(MainCamera, transform.position);//先把世界坐标系的转为屏幕坐标系
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.GetComponent<RectTransform>(), tempScreenPos, canvas.worldCamera, out Vector2 uiPos);//把屏幕坐标系转化为UI坐标系
        return uiPos;
    }

    /// <summary>
    /// Same conversion into container's local space, but through the tag-found UICamera.
    /// </summary>
    public static Vector2 ConvertWorldPosToUICameraPos(Transform transform, RectTransform container)
    {
        Vector2 tempScreenPos = RectTransformUtility.WorldToScreenPoint(MainCamera, transform.position);//先把世界坐标系的转为屏幕坐标系
        RectTransformUtility.ScreenPointToLocalPointInRectangle(container, tempScreenPos, UICamera, out Vector2 uiPos);//把屏幕坐标系转化为UI坐标系
        return uiPos;
    }

    public static Vector2 ConvertWorldPosToUICameraPos(Transform transform, Camera uiCamera, RectTransform uiParent)
    {
        Vector2 tempScreenPos = RectTransformUtility.WorldToScreenPoint(MainCamera, transform.position);//先把世界坐标系的转为屏幕坐标系
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiParent, tempScreenPos, uiCamera, out Vector2 uiPos);//把屏幕坐标系转化为UI坐标系
        return uiPos;
    }

    #endregion

    /// <summary>
    /// 通过鼠标点击世界物体的z轴（不用于UI物体）
    /// </summary>
    /// <param name="transform">世界物体</param>
    /// <param name="mousePos">鼠标的位置</param>
    /// <returns></returns>
    public static Vector3 MousePositionInWorld(Transform transform, Vector3 mousePos)
    {
        // Only the depth is replaced, so the pointer's pixels map onto the camera-facing plane
        // through the target.
        mousePos.z = MainCamera.WorldToScreenPoint(transform.position).z;//深度坐标：求出指定3d目标在屏幕坐标
        return MainCamera.ScreenToWorldPoint(mousePos);
    }

    /// <summary>
    /// 根据期望的最高点偏移算出游戏物体抛出去的初速度
    /// </summary>
    /// <param name="rangeoffset">射程偏移量</param>
    /// <param name="maxHeightOffset">最高点高度偏移,越小抛物线越低</param>
    static public Vector3 FindInitialVelocity(Vector3 startPosition, Vector3 finalPosition, float maxHeightOffset = 0, float rangeOffset = 0.11f)
    {
        // Solves the arc as two free falls, rising from start to apex height h and falling from h
        // to the target, with Physics.gravity.y taken as negative. With gravity -9.81, start
        // (0,0,0), target (4,0,0) and maxHeightOffset 2: h = 2, vertical speed sqrt(39.24) ≈ 6.26,
        // t_up = t_down ≈ 0.639, total ≈ 1.277 s, r = 4.11, so the result is about (3.22, 6.26,
        // 0).
        var v0 = new Vector3();
        // Calculate diff xz
        // 获取物体在水平面的差
        Vector3 diff = new Vector3(finalPosition.x, 0, finalPosition.z) - new Vector3(startPosition.x, 0, startPosition.z);
        // rangeOffset adds to the horizontal distance, so the default aims 0.11 past the target.
        float r = diff.magnitude + rangeOffset;
        Vector3 diff_dir = diff.normalized;

        // Calculate height
        var h = finalPosition.y + maxHeightOffset; // this is the height we'd like to achive
        // Keeping the apex no lower than the start keeps the rise speed and time real.
        if (h < startPosition.y) h = startPosition.y; // make sure our equations work

        // 抛物线公式 在最高点为0的出速度
        float vy0_sq = -2 * Physics.gravity.y * (h - startPosition.y);
        if (vy0_sq < 0) vy0_sq = 0;  // 平方根不能为负数

        // y * t + g * t*2 / 2 = y0   calculate t up,最高点的时间
        float sqr_value = -2 * (h - startPosition.y) / Physics.gravity.y;
        if (sqr_value < 0) sqr_value = 0; // 平方根不能为负数
        float t_up = Mathf.Sqrt(sqr_value);

        // calculate t down // 下坠时间
        sqr_value = -2 * (h - finalPosition.y) / Physics.gravity.y;
        if (sqr_value < 0) sqr_value = 0; // 平方根不能为负数
        // When h is below the target height the fall time clamps to 0 and only the rise time
        // counts.
        float t_down = Mathf.Sqrt(sqr_value);

        // 最终的抛掷时间 = 下坠时间 + 上升时间
        float t_total = t_up + t_down;
        // Velocity on horizonal direction
        // 计算出水平方向的速度 = 差/时间
        float v_xz = t_total > 0 ? r / t_total : 0;
        v0.y = Mathf.Sqrt(vy0_sq);
        // If start and target share x and z, diff_dir is zero and the launch is straight up.
        v0.x = v_xz * diff_dir.x;
        v0.z = v_xz * diff_dir.z;

        return v0;
    }
    /// <summary>
    /// 获取分钟除以60，秒除以余数==》分:秒
    /// </summary>
    public static string FormatTime_MM_SS(int totalSeconds)
    {
        // 125 seconds prints "02:05"; minutes never wrap into hours, so 3725 prints "62:05".
        int minCount = totalSeconds / 60;
        string min = (minCount < 10) ? "0" + minCount.ToString() : minCount.ToString();
        int leftSecond = totalSeconds - minCount * 60;
        string left = (leftSecond < 10) ? "0" + leftSecond.ToString() : leftSecond.ToString();
        return string.Format("{0}:{1}", min, left);
    }
    /// <summary>
    /// 时间格式化-时:分:秒
    /// </summary>
    /// <param name="totalSeconds"></param>
    /// <returns></returns>
    public static string FormatTime_HH_MM_SS(int totalSeconds)
    {
        // 3725 seconds gives 1 hour, (3725 - 3600) / 60 = 2 minutes and 5 seconds, so "01:02:05".
        int hour = totalSeconds / 3600;
        string hourStr = (hour < 10) ? "0" + hour.ToString() : hour.ToString();

        int min= (totalSeconds - hour*3600) / 60;
        string minStr = (min < 10) ? "0" + min.ToString() : min.ToString();

        int second = totalSeconds - hour * 3600 - min * 60;
        string secondStr = (second < 10) ? "0" + second.ToString() : second.ToString();
        return string.Format("{0}:{1}:{2}", hourStr, minStr, secondStr);
    }

    /// <summary>
    /// 开启或关闭组件（主要用于关闭脚本，减少不紧凑的if判断）
    /// </summary>
    /// <typeparam name="T">要转换的组件类型</typeparam>
    /// <param name="obj">目标对像</param>
    /// <param name="enable">是否开启</param>
    public static void EnableComponent<T>(GameObject obj, bool enable) where T : MonoBehaviour
    {
        // Only the first component of type T is affected; a missing one makes this a no-op, and
        // enabled is written only when it changes.
        T b = obj.GetComponent<T>();
        if (null != b)
        {
            if (enable != b.enabled)
            {
                b.enabled = enable;
            }
        }
    }

    /// <summary>
    /// 改变物体的层
    /// </summary>
    /// <param name="target">根物体</param>
    /// <param name="layerName">层名字，如果不存在此层，会出错</param>
    public static void ChangeLayer(Transform target,string layerName) {
        // NameToLayer returns -1 for an unknown name, and that value goes straight to the overload
        // below.
        int layer= LayerMask.NameToLayer(layerName);
        ChangeLayer(target, layer);
       
    }

    /// <summary>
    /// 改变物体的层
    /// </summary>
    /// <param name="target">根物体</param>
    /// <param name="layer">层索引 默认在0-31（7可以是自定义层）</param>
    public static void ChangeLayer(Transform target, int layer)
    {
        // The list includes target itself but, with default arguments, skips inactive descendants,
        // whose layers stay unchanged.
        Transform[] children = target.GetComponentsInChildren<Transform>();
        foreach (var t in children)
        {
            t.gameObject.layer = layer;
        }
    }

}
