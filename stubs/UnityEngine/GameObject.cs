// Stand-in for UnityEngine (Unity engine): GameObject, its components, active flags, tags and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal readonly bool m_IsAsset;
        internal bool m_DontDestroy;

        /// <summary>
        /// Plain fields accept any value; Unity's tag setter throws on a tag that is not defined,
        /// and its layer must lie in 0 to 31.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, typeof(Transform)) { }

        public GameObject(string name, params Type[] components) : this(name, typeof(Transform))
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            m_IsAsset = Host.buildingAsset > 0;
            m_Transform = (Transform)Host.NewComponent(transformType, this);
            m_Components.Add(m_Transform);
            if (!m_IsAsset)
                Host.gameObjects.Add(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);

        // 场景中活动（非资源、未销毁、层级中激活）：才会收到消息
        internal bool IsLive => !m_IsAsset && !m_Destroyed && activeInHierarchy;

        public SceneManagement.Scene scene => SceneManagement.SceneManager.SceneOf(this);


        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            bool before = IsLive;
            m_ActiveSelf = value;
            Host.HierarchyChanged(this, before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform))
                    m_Transform.ReplaceWith(new RectTransform());
                return m_Transform.GetType() == type ? m_Transform : null;
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(type) != null)
            {
                Debug.LogWarning("Can't add component '" + type.Name + "' to " + name + " because it does not allow multiple");
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!rc.m_Type.IsAbstract && GetComponent(rc.m_Type) == null)
                    AddComponent(rc.m_Type);
            }
            Component c = Host.NewComponent(type, this);
            Serialization.FillEmpty(c);
            m_Components.Add(c);
            Host.Register(c);
            if (IsLive && c is MonoBehaviour mb)
            {
                mb.DoAwake();
                if (IsLive)
                    mb.DoEnable();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t)
                    return t;
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t)
                    list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (T t in InChildren<T>(includeInactive))
                return t;
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => new List<T>(InChildren<T>(includeInactive)).ToArray();

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            result.AddRange(InChildren<T>(includeInactive));
        }

        internal IEnumerable<T> InChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                yield break;
            foreach (Component c in m_Components.ToArray())
            {
                if (c is T t)
                    yield return t;
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                foreach (T t in child.gameObject.InChildren<T>(includeInactive))
                    yield return t;
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform p = m_Transform; p != null; p = p.m_Parent)
            {
                if (!includeInactive && !p.gameObject.activeInHierarchy)
                    continue;
                T t = p.gameObject.GetComponent<T>();
                if (t != null)
                    return t;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.gameObjects)
            {
                // The whole name is compared, so a name containing '/' never matches; Unity treats
                // '/' as a hierarchy path and walks it.
                if (go.IsLive && go.name == name)
                    return go;
            }
            return null;
        }

        /// <summary>
        /// An undefined tag just yields null here; Unity throws a UnityException when the tag is
        /// not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Host.gameObjects)
            {
                if (go.IsLive && go.tag == tag)
                    return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }
}
