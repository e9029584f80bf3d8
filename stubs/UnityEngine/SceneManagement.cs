// Stand-in for UnityEngine.SceneManagement (Unity engine): one scene at a time plus DontDestroyOnLoad; a load takes effect at the end of the frame.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public static partial class SceneManager
    {
        static Scene s_Active = new Scene { buildIndex = 0, name = "Main" };
        static readonly Scene s_DontDestroy = new Scene { buildIndex = -1, name = "DontDestroyOnLoad" };
        static (int index, LoadSceneMode mode)? s_Pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => s_Active;

        internal static Scene SceneOf(GameObject go) => go.m_Transform.root.gameObject.m_DontDestroy ? s_DontDestroy : s_Active;

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => s_Pending = (sceneBuildIndex, mode);

        // 帧末：Single 模式销毁当前场景的对象（DontDestroyOnLoad 的除外），再通知 sceneLoaded
        internal static void FinishLoad()
        {
            if (s_Pending == null)
                return;
            var (index, mode) = s_Pending.Value;
            s_Pending = null;
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Host.gameObjects.ToArray())
                {
                    if (go.m_Transform.m_Parent == null && !go.m_DontDestroy)
                        Host.DestroyNow(go);
                }
            }
            // Scene names here come only from the index, unlike Unity, which uses the scene
            // asset's name; the load itself creates no objects.
            Scene loaded = new Scene { buildIndex = index, name = index == 0 ? "Main" : "Scene" + index };
            if (mode == LoadSceneMode.Single)
                s_Active = loaded;
            Host.Call(() => sceneLoaded?.Invoke(loaded, mode), null);
        }

        internal static void Reset()
        {
            s_Active = new Scene { buildIndex = 0, name = "Main" };
            s_Pending = null;
        }
    }
}
