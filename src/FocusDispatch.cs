/*
 * Highlights a world target by centering the Vignette from a Volume's shared profile on the
 * target's viewport position with a given intensity and smoothness, and switches the effect off
 * again.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

/// <summary>
/// 聚焦分发器
/// </summary>
public class FocusDispatch : MonoBehaviour
{
    private Vignette _vt;//渐晕

    public Vignette VT
    {
        get
        {
            if (_vt == null)
            {
                PostVolume.sharedProfile.TryGet<Vignette>(out _vt);
            }
            return _vt;
        }
    }

    public UnityEngine.Rendering.Volume PostVolume;

    public void SetFocusArea(Transform target, float size = 5, float smooth = 0.1f)
    {
        var screenPos = (UnityEngine.Vector2)Camera.main.WorldToScreenPoint(target.position);
        // Pixels become viewport fractions: a target at 960x540 on a 1920x1080 screen maps to
        // (0.5, 0.5).
        var normalPos = new Vector2(screenPos.x / Screen.width, screenPos.y / Screen.height);

        VT.active = true;

        VT.center.value = normalPos;
        VT.intensity.value = size;
        VT.smoothness.value = smooth;
    }

    /// <summary>
    /// 关闭聚焦
    /// </summary>
    public void OffFocusArea()
    {
        VT.active = false;
    }

    void OnDestroy()
    {
    }
}
