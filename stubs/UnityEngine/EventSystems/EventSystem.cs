// Stand-in for UnityEngine.EventSystems (Unity UI): UIBehaviour, EventSystem, event data and raycast results.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        // 最早启用且仍在的那个
        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null);
                return s_Systems.Count > 0 ? s_Systems[0] : null;
            }
        }

        void OnEnable() => s_Systems.Add(this);

        void OnDisable() => s_Systems.Remove(this);

        // 当前帧的触摸落在 UI 上（Host.Touch 的 overUI、UITap 设定）
        public bool IsPointerOverGameObject() => Input.pointerOverUI;

        /// <summary>
        /// The pointer id is ignored, so both overloads answer for the current frame's single
        /// touch; Unity checks the pointer with that id.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => Input.pointerOverUI;

        // 各启用的 GraphicRaycaster 的命中，按排序层级、再按绘制次序由上到下
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (UI.GraphicRaycaster r in Host.SceneObjects<UI.GraphicRaycaster>(false))
            {
                if (r.enabled)
                    r.Raycast(eventData, raycastResults);
            }
            raycastResults.Sort((a, b) => a.sortingOrder != b.sortingOrder ? b.sortingOrder.CompareTo(a.sortingOrder) : b.depth.CompareTo(a.depth));
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped; Unity keeps it so handlers can reach the current
        /// input module and selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle,
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public InputButton button { get; set; }
        public bool eligibleForClick { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public int depth;
        public int sortingOrder;
        public Vector2 screenPosition;
    }
}
