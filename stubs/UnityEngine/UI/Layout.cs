// Stand-in for UnityEngine.UI (Unity UI): layout groups, layout element, fitters, canvas scaler and scroll rect (settings kept, no layout is computed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset(0, 0, 0, 0);
        public TextAnchor childAlignment;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true;
        public bool childForceExpandHeight = true;
        public bool childControlWidth = true;
        public bool childControlHeight = true;
        public bool childScaleWidth;
        public bool childScaleHeight;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout;
        public float minWidth = -1f, minHeight = -1f;
        public float preferredWidth = -1f, preferredHeight = -1f;
        public float flexibleWidth = -1f, flexibleHeight = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize,
        }

        public FitMode horizontalFit;
        public FitMode verticalFit;
    }

    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode
        {
            None,
            WidthControlsHeight,
            HeightControlsWidth,
            FitInParent,
            EnvelopeParent,
        }

        public AspectMode aspectMode;
        public float aspectRatio = 1f;
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize,
        }

        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public float matchWidthOrHeight;
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        /// <summary>
        /// This is a plain stored number. In Unity the value is computed from the content and
        /// viewport bounds, and setting it moves the content.
        /// </summary>
        public float verticalNormalizedPosition = 1f;
    }
}
