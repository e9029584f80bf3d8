// Stand-in for UnityEngine (Unity engine): Input, touches and keys queued by Host.Touch / Host.PressKey.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Input
    {
        static readonly Queue<(Touch touch, bool overUI)> s_Queued = new Queue<(Touch, bool)>();
        static readonly HashSet<KeyCode> s_QueuedKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];

        // 当前帧的触摸是否落在 UI 上（EventSystem.IsPointerOverGameObject 读取）
        internal static bool pointerOverUI;

        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// At most one touch is ever present, and multiTouchEnabled is not read by the code shown;
        /// Unity reports every simultaneous touch when multi-touch is on.
        /// </summary>
        public static int touchCount => s_Touches.Length;
        public static Touch GetTouch(int index) => s_Touches[index];
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);

        internal static void QueueTouch(Vector2 position, bool overUI)
        {
            s_Queued.Enqueue((new Touch { fingerId = 0, position = position, phase = TouchPhase.Began }, overUI));
            s_Queued.Enqueue((new Touch { fingerId = 0, position = position, phase = TouchPhase.Ended }, overUI));
        }

        internal static void QueueKey(KeyCode key) => s_QueuedKeys.Add(key);

        internal static void NextFrame()
        {
            s_Keys.Clear();
            s_Keys.UnionWith(s_QueuedKeys);
            s_QueuedKeys.Clear();
            pointerOverUI = false;
            s_Touches = new Touch[0];
            if (s_Queued.Count > 0)
            {
                var (touch, overUI) = s_Queued.Dequeue();
                s_Touches = new[] { touch };
                pointerOverUI = overUI;
            }
        }

        internal static void Reset()
        {
            s_Queued.Clear();
            s_QueuedKeys.Clear();
            s_Keys.Clear();
            s_Touches = new Touch[0];
            pointerOverUI = false;
            multiTouchEnabled = true;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Ended = 3,
    }
}
