// Stand-in for UnityEngine (Unity engine): Component and Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.m_Transform;

        public override string name
        {
            get => m_GameObject.name;
            set => m_GameObject.name = value;
        }

        /// <summary>
        /// Any string is simply compared, so an undefined tag just gives false; Unity logs an error
        /// for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string t) => m_GameObject.tag == t;
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => m_GameObject.GetComponentsInChildren(includeInactive, result);
        public T GetComponentInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentInParent<T>(includeInactive);
    }

    public partial class Behaviour : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && m_GameObject.IsLive)
                {
                    if (value)
                        mb.DoEnable();
                    else
                        mb.DoDisable();
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject.activeInHierarchy;
    }
}
