// Stand-in for UnityEngine.EventSystems touch input (host helper, not Unity API): UITap, a finger tap on a UI object delivered as the EventSystem delivers it.
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class UITap
    {
        const float DoubleClickTime = 0.3f;

        static GameObject s_LastPress;
        static float s_LastClickTime;
        static int s_LastClickCount;

        static UITap() => Host.onReset += () => s_LastPress = null;

        // 落点取目标矩形中心的屏幕坐标；不可点（未激活、CanvasGroup 挡射线、被更高层的全屏遮挡画布盖住）时返回 false 且不发任何事件
        public static bool Tap(GameObject target)
        {
            // Reachability is judged by these checks instead of a graphics raycast at the tap
            // point, so a covering graphic on the same root canvas is not detected.
            if (target == null || !target.activeInHierarchy || !CanvasGroup.Allows(target.transform, g => g.blocksRaycasts) || Covered(target))
                return false;
            Vector2 pos = ScreenPoint(target.transform);
            Host.Touch(pos, true);
            var data = new PointerEventData(EventSystem.current)
            {
                position = pos,
                pressPosition = pos,
                pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = pos },
                pointerEnter = target,
                eligibleForClick = true,
            };
            for (Transform t = target.transform; t != null; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);

            // Unlike Unity's touch input module, no selection change, potential-drag, drag or drop
            // events are sent between down and up.
            GameObject press = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            float now = Time.unscaledTime;
            data.clickCount = press == s_LastPress && now - s_LastClickTime < DoubleClickTime ? s_LastClickCount + 1 : 1;
            data.clickTime = now;
            data.pointerPress = press;
            (s_LastPress, s_LastClickTime, s_LastClickCount) = (press, now, data.clickCount);

            ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
            if (press != null && press == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
                ExecuteEvents.Execute(press, data, ExecuteEvents.pointerClickHandler);
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.pointerEnter = null;
            for (Transform t = target.transform; t != null; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
            return true;
        }

        static Vector2 ScreenPoint(Transform t)
        {
            Canvas.DriveRootOf(t);
            Canvas canvas = t.GetComponentInParent<Canvas>();
            Rect r = t is RectTransform rt ? rt.rect : default;
            Vector3 world = t.TransformPoint(new Vector3(r.x + r.width * 0.5f, r.y + r.height * 0.5f, 0f));
            return RectTransformUtility.WorldToScreenPoint(canvas == null ? null : canvas.eventCamera, world);
        }

        // 活动的根画布自身带可接收射线的 Graphic，且其排序高于目标所在根画布（UIInteractionBlocker 那样的遮挡）
        static bool Covered(GameObject target)
        {
            Canvas own = target.GetComponentInParent<Canvas>();
            int order = own == null ? 0 : own.rootCanvas.sortingOrder;
            foreach (Canvas c in Host.SceneObjects<Canvas>(false))
            {
                if (c.enabled && c.isRootCanvas && c.sortingOrder > order && c.TryGetComponent(out Graphic g) && g.enabled && g.raycastTarget)
                    return true;
            }
            return false;
        }
    }
}
