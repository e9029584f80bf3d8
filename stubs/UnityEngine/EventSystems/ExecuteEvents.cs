// Stand-in for UnityEngine.EventSystems (Unity UI): the pointer handler interfaces and ExecuteEvents, which delivers an event to a GameObject's handlers.
using System;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        /// <summary>
        /// Unity checks the event data and throws ArgumentException if it is not a
        /// PointerEventData, but the cast here throws InvalidCastException instead; Execute logs
        /// either one.
        /// </summary>
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, e) => h.OnPointerEnter((PointerEventData)e);
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, e) => h.OnPointerExit((PointerEventData)e);

        // 物体激活时，其上启用（或非 Behaviour）的 T 组件
        static T[] Handlers<T>(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
                return Array.Empty<T>();
            return Array.FindAll(go.GetComponents<T>(), h => !(h is Behaviour b) || b.isActiveAndEnabled);
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            T[] handlers = Handlers<T>(target);
            foreach (T h in handlers)
            {
                try
                {
                    functor(h, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Length > 0;
        }

        // 自 root 向上，第一个处理了该事件的物体
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, eventData, callbackFunction))
                    return t.gameObject;
            }
            return null;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Length > 0)
                    return t.gameObject;
            }
            return null;
        }
    }
}
