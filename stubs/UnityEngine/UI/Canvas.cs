// Stand-in for UnityEngine (UI module): Canvas, CanvasGroup, CanvasRenderer and ICanvasRaycastFilter; a root screen canvas spans the screen in pixels.
using System;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public partial class Canvas : Behaviour
    {
        const RenderMode WorldSpace = (RenderMode)2;
        /// <summary>
        /// This is a fixed value in this stub, while Unity's Canvas exposes planeDistance as a
        /// settable property that defaults to 100.
        /// </summary>
        const float PlaneDistance = 100f;

        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        static Canvas() => Host.onFrameUpdate += () =>
        {
            foreach (Canvas c in Host.SceneObjects<Canvas>(false))
                c.Drive();
        };

        internal bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>(true) == null;

        internal Canvas rootCanvas => isRootCanvas ? this : transform.parent.GetComponentInParent<Canvas>(true).rootCanvas;

        // 屏幕空间下事件与坐标换算所用的相机（Overlay 为 null）
        internal Camera eventCamera
        {
            get
            {
                Canvas root = rootCanvas;
                return root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera;
            }
        }

        // 根画布铺满屏幕：Overlay 时世界坐标即像素坐标；Camera 模式时置于相机前方，1 像素对应一个单位的缩放
        internal void Drive()
        {
            if (!isRootCanvas || renderMode == WorldSpace || !(transform is RectTransform rt))
                return;
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            Camera cam = renderMode == RenderMode.ScreenSpaceCamera ? worldCamera : null;
            if (cam == null)
            {
                rt.rotation = Quaternion.identity;
                rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                SetScale(rt, 1f);
                return;
            }
            Transform ct = cam.transform;
            rt.rotation = ct.rotation;
            rt.position = ct.position + ct.forward * PlaneDistance;
            float h = cam.orthographic ? 2f * cam.orthographicSize : 2f * PlaneDistance * (float)Math.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
            SetScale(rt, h / Screen.height);
        }

        static void SetScale(Transform t, float s)
        {
            Vector3 p = t.parent == null ? Vector3.one : t.parent.lossyScale;
            t.localScale = new Vector3(s / p.x, s / p.y, s / p.z);
        }

        internal static void DriveRootOf(Transform t)
        {
            Canvas c = t == null ? null : t.GetComponentInParent<Canvas>(true);
            c?.rootCanvas.Drive();
        }
    }

    public partial class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;

        // 自 t 向上的各启用组都允许时为真，遇 ignoreParentGroups 的组即止
        internal static bool Allows(Transform t, Func<CanvasGroup, bool> allows)
        {
            for (; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled)
                        continue;
                    if (!allows(g))
                        return false;
                    if (g.ignoreParentGroups)
                        return true;
                }
            }
            return true;
        }
    }

    public partial class CanvasRenderer : Component
    {
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
