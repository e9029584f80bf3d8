// Stand-in for UnityEngine (Unity engine): Object, the base of engine objects (fake null, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        static int s_NextId;
        int m_InstanceId = --s_NextId;
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name
        {
            get => m_Name;
            set => m_Name = value;
        }

        internal Object CloneRaw()
        {
            Object o = (Object)MemberwiseClone();
            o.m_InstanceId = --s_NextId;
            return o;
        }

        internal static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other == null ? m_Destroyed : ReferenceEquals(this, other);
        public override int GetHashCode() => m_InstanceId;
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, position, rotation);
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                Host.pendingDestroy.Add((obj, t > 0f ? Time.timeAsDouble + t : double.NegativeInfinity));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // For a child object this flags its root, whereas Unity applies DontDestroyOnLoad only
            // to root objects and warns for others.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsNull(go))
                go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            foreach (T o in Host.SceneObjects<T>(includeInactive))
                return o;
            return null;
        }
    }

    public class UnityException : Exception
    {
    }
}
