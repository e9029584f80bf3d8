// Stand-in for UnityEngine (Unity engine): the host's side of the engine (frame loop, object registry); not Unity API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        internal sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal float rate;
        }

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        internal static int buildingAsset;

        public static event Action onFrameUpdate;
        public static event Action onReset;
        public static event Action<LogType, string> onLog;

        internal static void Log(LogType type, string message) => onLog?.Invoke(type, message);

        public static void RunStartupMethods(params Assembly[] assemblies)
        {
            foreach (Assembly asm in assemblies)
            {
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type t in types)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // The attribute's RuntimeInitializeLoadType is never read, so every marked
                        // method runs in this one pass, in reflection order, whereas Unity calls
                        // them at separate stages by load type.
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                            Call(() => m.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null), null);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike Unity, a frame sends no FixedUpdate or OnGUI and renders nothing. Behaviours get
        /// only Start, Update and LateUpdate, with Start coming before that behaviour's first
        /// Update.
        /// </summary>
        public static void Frame(float dt = 1f / 30f)
        {
            Time.Advance(dt);
            Input.NextFrame();
            EachLive(mb => mb.DoStart());
            EachLive(mb =>
            {
                mb.DoStart();
                if (mb.m_GameObject.IsLive && mb.enabled)
                    Messages.Send(mb, "Update");
            });
            AI.NavMeshAgent.MoveAll(Time.deltaTime);
            Call(() => onFrameUpdate?.Invoke(), null);
            RunInvokes();
            ResumeCoroutines(false);
            EachLive(mb =>
            {
                if (mb.m_Started)
                    Messages.Send(mb, "LateUpdate");
            });
            ResumeCoroutines(true);
            // In Unity, destroyed objects are gone before rendering, and so before
            // WaitForEndOfFrame resumes. Here the entries due in pendingDestroy are removed only
            // after the end-of-frame coroutines, so those coroutines still see them that frame.
            RunDestroys(Time.timeAsDouble);
            SceneManagement.SceneManager.FinishLoad();
            gameObjects.RemoveAll(g => g.m_Destroyed);
            behaviours.RemoveAll(b => b.m_Destroyed);
            coroutines.RemoveAll(c => c.m_Done);
        }

        public static void Run(float seconds, float dt = 1f / 30f)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / dt - 1e-4));
            for (int i = 0; i < frames; i++)
                Frame(dt);
        }

        public static void Touch(Vector2 screenPos, bool overUI = false) => Input.QueueTouch(screenPos, overUI);

        public static void PressKey(KeyCode key) => Input.QueueKey(key);

        public static void ApplicationPause(bool paused) => SendToAll("OnApplicationPause", paused);

        public static void ApplicationFocus(bool focus) => SendToAll("OnApplicationFocus", focus);

        public static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.m_GameObject.IsLive)
                    Messages.Send(mb, "OnApplicationQuit");
            }
            DestroyAll();
        }

        public static void Reset()
        {
            DestroyAll();
            coroutines.Clear();
            invokes.Clear();
            Call(() => onReset?.Invoke(), null);
            Time.Reset();
            Input.Reset();
            Random.InitState(Random.DefaultSeed);
            onLog = null;
            Debug.unityLogger.logEnabled = true;
            Resources.ClearCache();
            SceneManagement.SceneManager.Reset();
        }

        static void SendToAll(string message, bool arg) => EachLive(mb => Messages.Send(mb, message, arg));

        // 场景中激活且启用的 MonoBehaviour，按创建顺序
        static void EachLive(Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.m_GameObject.IsLive && mb.enabled)
                    action(mb);
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.Ready(endOfFrame))
                    co.Step();
            }
        }

        static void DestroyAll()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.m_Transform.m_Parent == null)
                    DestroyNow(go);
            }
            pendingDestroy.Clear();
            gameObjects.Clear();
            behaviours.Clear();
        }

        internal static void Call(Action action, Object context)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e, context);
            }
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.owner.m_Destroyed)
                {
                    invokes.Remove(e);
                    continue;
                }
                if (Time.timeAsDouble < e.due - 1e-6 || !invokes.Contains(e))
                    continue;
                if (e.rate > 0f)
                    e.due += e.rate;
                else
                    invokes.Remove(e);
                Messages.Send(e.owner, e.method);
            }
        }

        static void RunDestroys(double now)
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pendingDestroy.Where(p => p.due <= now + 1e-6).ToList();
                if (due.Count == 0)
                    return;
                pendingDestroy.RemoveAll(p => p.due <= now + 1e-6);
                foreach (var (obj, _) in due)
                    DestroyNow(obj);
            }
        }

        internal static Component NewComponent(Type type, GameObject go)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            return c;
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb && !c.m_GameObject.m_IsAsset)
                behaviours.Add(mb);
        }

        // 层级激活状态变化后（SetActive、换父节点）补发 Awake/OnEnable 或 OnDisable
        internal static void HierarchyChanged(GameObject go, bool wasLive)
        {
            bool live = go.IsLive;
            if (live && !wasLive)
                Activate(go);
            else if (!live && wasLive)
                Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.IsLive)
                    return;
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    mb.DoAwake();
                    if (go.IsLive && !mb.m_Destroyed)
                        mb.DoEnable();
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.gameObject.IsLive)
                    Activate(child.gameObject);
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.DoDisable();
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf && !child.gameObject.m_Destroyed)
                    Deactivate(child.gameObject);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            switch (obj)
            {
                case GameObject go:
                    if (go.IsLive)
                        Deactivate(go);
                    SendDestroy(go);
                    go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                    go.m_Transform.m_Parent = null;
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        mb.DoDisable();
                        mb.StopAllCoroutines();
                        if (mb.m_Awoken)
                            Messages.Send(mb, "OnDestroy");
                    }
                    c.m_GameObject.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    break;
                case ScriptableObject so:
                    Messages.Send(so, "OnDisable");
                    Messages.Send(so, "OnDestroy");
                    so.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
                    Messages.Send(mb, "OnDestroy");
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                SendDestroy(child.gameObject);
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
                c.m_Destroyed = true;
        }

        internal static IEnumerable<T> SceneObjects<T>(bool includeInactive)
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy))
                    continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is T t)
                        yield return t;
                }
            }
        }
    }
}
