// Stand-in for UnityEngine.UI (Unity UI): Graphic, MaskableGraphic, Image, Text and GraphicRaycaster (state only, nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;

        public Color color = Color.white;
        public bool raycastTarget = true;
        [SerializeField] Material m_Material;

        public virtual Material material
        {
            get => m_Material != null ? m_Material : s_DefaultMaterial ??= NewDefaultMaterial();
            set => m_Material = value;
        }

        static Material NewDefaultMaterial()
        {
            var m = (Material)Activator.CreateInstance(typeof(Material), true);
            m.name = "Default UI Material";
            return m;
        }

        public RectTransform rectTransform => transform as RectTransform;

        internal Canvas canvas => GetComponentInParent<Canvas>(true);
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public float lineSpacing = 1f;
        public TextAnchor alignment;
        public bool resizeTextForBestFit;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
    }

    // 命中测试：画布内可接收射线、包含该屏幕点且未被 CanvasGroup / ICanvasRaycastFilter 挡下的 Graphic
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
        internal void Raycast(PointerEventData eventData, List<RaycastResult> results)
        {
            Canvas canvas = GetComponent<Canvas>();
            Camera cam = canvas.eventCamera;
            Vector2 sp = eventData.position;
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            for (int i = 0; i < graphics.Length; i++)
            {
                Graphic g = graphics[i];
                if (!g.raycastTarget || !g.enabled || g.canvas != canvas || !RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, sp, cam)
                    || !CanvasGroup.Allows(g.transform, cg => cg.blocksRaycasts) || !Filters(g.transform, sp, cam))
                    continue;
                // Unlike Unity, depth here is the graphic's index in GetComponentsInChildren
                // order, and hits are appended unsorted. Unity's GraphicRaycaster takes depth from
                // the canvas renderer and sorts hits by it, highest first.
                results.Add(new RaycastResult { gameObject = g.gameObject, depth = i, sortingOrder = canvas.sortingOrder, screenPosition = sp });
            }
        }

        static bool Filters(Transform t, Vector2 sp, Camera cam)
        {
            // The filter walk runs up to the scene root, while Unity stops at a canvas that
            // overrides sorting.
            for (; t != null; t = t.parent)
            {
                foreach (ICanvasRaycastFilter f in t.GetComponents<ICanvasRaycastFilter>())
                {
                    if ((!(f is Behaviour b) || b.enabled) && !f.IsRaycastLocationValid(sp, cam))
                        return false;
                }
            }
            return true;
        }
    }
}
