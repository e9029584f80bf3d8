/*
 * Static helpers, mostly extension methods: Transform hierarchy searches, a delayed return of an
 * object to MonoPool, rich-text color and sprite tags, parsing and time formatting, page counting,
 * splitting an HDR color into bytes plus exposure, and a scale taken from renderer bounds. They
 * are independent except that ColorFormat uses ColorToHex, both ToFormatTimeString overloads share
 * Getformat, and Push hands off to MonoPool.Push.
 */
using DG.Tweening;
using DORLABEX.Math;
using JalriDor.ScriptTables;
using JalriDor.UIs;
using System;
using System.Collections.Generic;
using UnityEngine;
using JalriDor.Games;
using JalriDor.Utils;
using System.Linq;
using JalriDor;

public static class ExtentionFun
{
    /// <summary>
    /// 开关物体
    /// </summary>
    public static void SwitchActive(this GameObject obj)
    {
        obj.SetActive(!obj.activeSelf);
    }


    public static T Find<T>(this Transform trans, string transName)
    {
        // Find accepts slash paths; when nothing matches it returns null, and the GetComponent
        // call then throws.
        return trans.Find(transName).GetComponent<T>();
    }


    /// <summary>
    /// 查找指定父级物体
    /// </summary>   
    public static Transform FindOfParent(this Transform trans, string parentName)
    {
        // Walks upward from the direct parent and returns the first ancestor with exactly that
        // name. The object itself is never checked, and having no match or no parent ends in the
        // exception below.
        for (Transform parent = trans.parent; parent || trans.parent; parent = parent.parent)
        {
            if (parent.name == parentName)
            {
                return parent;
            }
            else if (!parent.parent)
            {
                break;
            }
        }
        throw new System.Exception("当前" + trans.name + "对象无" + parentName + "父物体");
    }

    public static Transform RootParent(this Transform transform, string tag)
    {
        // Unlike FindOfParent, the search starts at this transform, so a tagged object returns
        // itself; null means nothing is tagged up to the root.
        Transform cur = transform;
        while (!cur.CompareTag(tag))
        {

            if (cur.parent == null)
            {
                return null;
            }

            cur = cur.parent;
        }
        return cur;
    }

    /// <summary>
    /// 获得所有组件
    /// </summary>
    public static void GetAllComponents<T>(this Transform transform, List<T> list) where T : Component
    {
        // Depth-first, parent before children, taking at most one T per object. Results are
        // appended without clearing list, and inactive children are included.
        T t = transform.GetComponent<T>();
        if (t != null && t != default(T))
            list.Add(t);

        if (transform.childCount > 0)
        {
            foreach (Transform child in transform)
            {
                child.GetAllComponents(list);
            }
        }
    }

    /// <summary>
    /// 重置位置
    /// </summary>
    public static void Reset(this Transform trans)
    {
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
    }

    /// <summary>
    /// 清除子物体
    /// </summary>
    public static void ClearAllChild(this Transform trans)
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed during the loop
        // and the children still exist right after this call.
        for (int i = 0; i < trans.childCount; i++)
        {
            UnityEngine.Object.Destroy(trans.GetChild(i).gameObject);
        }
    }


    public static T RootParent<T>(this Transform transform) where T : Component
    {
        Transform cur = transform;

        // Checks this transform first, then each parent in turn; returns null when no object up to
        // the root has a T.
        while (cur.GetComponent<T>() == null)
        {
            if (cur.parent != null)
            {
                cur = cur.parent;
            }
            else
            {
                return default(T);
            }
        }

        return cur.GetComponent<T>();
    }

    public static float GetAnimatorClipLength(this Animator animator, string clipName)
    {
        float clipLength = 0;
        if (animator == null)
        {
            return clipLength;
        }
        // Takes the first clip with a matching name; returns 0 for a null animator or when no clip
        // matches.
        var list = animator.runtimeAnimatorController.animationClips;
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].name == clipName)
            {
                clipLength = list[i].length;
                break;
            }
        }
        return clipLength;
    }


    public static void Push(this GameObject go, float delay = 0)
    {
        // The object stays active until the DOTween delayed call fires after delay seconds.
        DOVirtual.DelayedCall(delay, () => {
            MonoPool.Push(go);
        });
    }



    #region 颜色fun
    /// <summary>
    /// 让MonoBehaviour支持萌新打印
    /// </summary>
    /// <param name="mono">贴在脚本上的对象</param>
    public static void printC(this MonoBehaviour mono, string content, Color color)
    {
        content.CLog(color);
    }
    /// <summary>
    /// 重载自定义颜色 默认是green
    /// </summary>
    public static void printC(this MonoBehaviour mono, string content)
    {
        content.CLog(Color.green);
    }
    /// <summary>
    /// 萌新专用方法(Ver1.5)
    /// </summary>
    /// <param name="selfString">你想说的内容</param>
    public static void CLog(this string selfString, Color color, string tag = null)
    {
    }
    /// <summary>
    /// 省去颜色的重载
    /// </summary>
    public static void CLog(this string selfString, string tag = null)
    {
    }
    /// <summary>
    /// 萌新专用颜色转换
    /// </summary>
    public static string ColorFormat(this string content, Color color)
    {
        // Wraps content in a rich-text color tag; for example, opaque red gives
        // <color=#FF0000FF>text</color>.
        return string.Format("<color=#" + ColorToHex(color) + ">{0}</color>", content);
    }
    /// <summary>
    /// 萌新专用图标转换
    /// </summary>
    public static string IconFormat(this string content, IconIndex iconName)
    {
        // content is the format string, so it needs a {0} slot and no other braces. For example,
        // an IconIndex of value 3 turns "x {0}" into "x <sprite index=3>".
        return string.Format(content, "<sprite index=" + ((int)iconName).ToString() + ">");
    }
    /// <summary>
    /// 颜色转换辅助
    /// </summary>
    private static string ColorToHex(Color color)
    {
        // Expects channels in 0..1, rounded half to even, so 0.5 gives 128 (hex 80). A value above
        // 1 gives more than two hex digits.
        int r = Mathf.RoundToInt(color.r * 255);
        int g = Mathf.RoundToInt(color.g * 255);
        int b = Mathf.RoundToInt(color.b * 255);
        int a = Mathf.RoundToInt(color.a * 255);
        return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", r, g, b, a);
    }
    private static string TAG = "CLOG";
    #endregion

    public static int ToInt(this string str)
    {
        // Uses int.Parse with the current culture; null, non-numeric or out-of-range text throws.
        return int.Parse(str);
    }

    /// <summary>
    /// 将字符串转换成HugeNum
    /// </summary>
    public static HugeNum ToHugeNum(this string selfNum)
    {
        return new HugeNum(selfNum);
    }

    public static Vector3 GetUI2WorldPosition(this Vector3 UIPos)
    {
        // Needs an object tagged UICamera that has a Camera. The point goes through that camera to
        // screen space, then back out through Camera.main at 50 units in front of it.
        var cam = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        UIPos = cam.WorldToScreenPoint(UIPos);
        UIPos.z = 50;
        return Camera.main.ScreenToWorldPoint(UIPos);     
    }

    /// <summary>
    /// 将传入的时间转化成字符串型如：10:43:21
    /// </summary>
    public static string ToFormatTimeString(this DateTime time, TimerType timeType = TimerType.t_mm_ss)
    {
        return time.ToString(Getformat(timeType));
    }
    /// <summary>
    /// 将传入的时间转化成字符串型如：10:43:21
    /// </summary>
    public static string ToFormatTimeString(this TimeSpan time, TimerType timeType)
    {
        return time.ToString(Getformat(timeType));
    }

    /// <summary>
    /// Colons are escaped as TimeSpan custom formats require. c is valid only for TimeSpan, and for
    /// DateTime hh is a 12-hour clock. The empty default makes ToString use its default format.
    /// </summary>
    public static string Getformat(TimerType type)
    {
        switch (type)
        {
            case TimerType.t_c: return @"c";
            case TimerType.t_g: return @"g";
            case TimerType.t_G: return @"G";
            case TimerType.t_hh_mm_ss: return @"hh\:mm\:ss";
            case TimerType.t_hh_mm: return @"hh\:mm";
            case TimerType.t_m_min: return @"%m' min.'";
            case TimerType.t_s_second: return @"%s' second.'";
            case TimerType.t_mm_ss: return @"mm\:ss";
            default:
                return "";
        }
    }

    /// <summary>
    /// 将计数分页
    /// </summary>
    /// <param name="total">总数</param>
    /// <param name="onceCount">每页数量</param>
    public static int PageCount(int total,int onceCount)
    {
        // Rounds up. 25 items at 10 per page gives 2 remainder 5, so 3 pages; 20 gives exactly 2;
        // a total of 0 gives 0. An onceCount of 0 throws DivideByZeroException.
        int count = total / onceCount;
        if (total % onceCount != 0)
        {
            return count + 1;
        }
        return count;
    }


    /// <summary>
    /// Ceiling for the brightest channel when a color is treated as HDR.
    /// </summary>
    private const byte k_MaxByteForOverexposedColor = 191;

    public static void DecomposeHdrColor(Color linearColorHdr, out Color32 baseLinearColor, out float exposure)
    {
        baseLinearColor = linearColorHdr; // Let Unity convert the color down to 0 - 1 LDR

        float maxColorComponent = linearColorHdr.maxColorComponent;

        // LDR means the brightest channel lies within 1/255..1, or every channel is 0. A positive
        // maximum below 1/255 takes the HDR branch and gets a negative exposure.
        if (maxColorComponent == 0f || (maxColorComponent <= 1 && maxColorComponent >= 1 / 255f))
        {
            exposure = 0;

            // Color is LDR, just use Unity's conversion
            baseLinearColor.r = (byte)Mathf.RoundToInt(linearColorHdr.r * 255);
            baseLinearColor.g = (byte)Mathf.RoundToInt(linearColorHdr.g * 255);
            baseLinearColor.b = (byte)Mathf.RoundToInt(linearColorHdr.b * 255);

            return;
        }

        // Example: a maximum of 2 gives scaleFactor 95.5 and exposure log2(255/95.5) ≈ 1.42. That
        // channel becomes ceil(191) = 191, and a 0.5 channel becomes ceil(47.75) = 48.
        float scaleFactor = k_MaxByteForOverexposedColor / maxColorComponent;
        exposure = Mathf.Log(255f / scaleFactor) / Mathf.Log(2f);
        baseLinearColor.r = Math.Min(k_MaxByteForOverexposedColor, (byte)Mathf.CeilToInt(scaleFactor * linearColorHdr.r));
        baseLinearColor.g = Math.Min(k_MaxByteForOverexposedColor, (byte)Mathf.CeilToInt(scaleFactor * linearColorHdr.g));
        baseLinearColor.b = Math.Min(k_MaxByteForOverexposedColor, (byte)Mathf.CeilToInt(scaleFactor * linearColorHdr.b));
    }





	public static Vector3 GetScaleFromRender(GameObject go, out float y)
	{
		// The returned scale is the widest x or z extent across the renderers, never below 1. y is
		// the highest bounds top, or negative infinity when go is null or has no renderers.
		float z = 1;
		y = float.NegativeInfinity;

		if (go != null)
		{
			// Mesh renderers are measured only when there is no active skinned renderer. For
			// example, extents (x 2, z 3) and (x 0.5, z 0.4) give a scale of (3, 3, 3).
			SkinnedMeshRenderer[] SkinnedMeshRenderers = go.GetComponentsInChildren<SkinnedMeshRenderer>();
			if (SkinnedMeshRenderers != null && SkinnedMeshRenderers.Length > 0)
			{
				foreach (SkinnedMeshRenderer skinnedMeshRenderer in SkinnedMeshRenderers)
				{
					float d = skinnedMeshRenderer.bounds.max.x - skinnedMeshRenderer.bounds.min.x;
					float d2 = skinnedMeshRenderer.bounds.max.z - skinnedMeshRenderer.bounds.min.z;
					y = (y > skinnedMeshRenderer.bounds.max.y) ? y : skinnedMeshRenderer.bounds.max.y;
					if (d2 > d)
					{
						z = (z > d2) ? z : d2;
					}
					else
					{
						z = ((z > d) ? z : d);
					}
				}
			}
			else
			{
				MeshRenderer[] MeshRenderers = go.GetComponentsInChildren<MeshRenderer>();
				if (MeshRenderers != null && MeshRenderers.Length > 0)
				{
					foreach (MeshRenderer meshRenderer in MeshRenderers)
					{
						float d = meshRenderer.bounds.max.x - meshRenderer.bounds.min.x;
						float d2 = meshRenderer.bounds.max.z - meshRenderer.bounds.min.z;
						y = (y > meshRenderer.bounds.max.y) ? y : meshRenderer.bounds.max.y;
						if (d2 > d)
						{
							z = (z > d2) ? z : d2;
						}
						else
						{
							z = ((z > d) ? z : d);
						}
					}

				}
			}
		}

		return new Vector3(z, z, z);
	}
}
