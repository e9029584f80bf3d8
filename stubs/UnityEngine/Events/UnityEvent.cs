// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with runtime listeners and the prefab's persistent calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> m_Listeners = new List<Delegate>();
        // 预制体里在检视面板接好的调用（先于运行时添加的监听执行）
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        protected void Add(Delegate d) => m_Listeners.Add(d);
        protected void Remove(Delegate d) => m_Listeners.RemoveAll(x => x.Equals(d));
        public void RemoveAllListeners() => m_Listeners.Clear();
        protected Delegate[] Listeners => m_Listeners.ToArray();

        protected void InvokePersistent()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
                call.Invoke();
        }
    }

    // 目标为组件时调用它的无参公开方法；为物体时（预制体 JSON 按名字引用）调用其上第一个带该方法的组件
    [Serializable]
    class PersistentCall
    {
        public Object m_Target = null;
        public string m_MethodName = null;

        public void Invoke()
        {
            Component[] targets = m_Target is GameObject go ? go.GetComponents<Component>() : new[] { m_Target as Component };
            foreach (Component c in targets)
            {
                // Only public parameterless methods are found; Unity persistent calls can also
                // pass a fixed argument or the event's own argument.
                var method = c == null ? null : c.GetType().GetMethod(m_MethodName, Type.EmptyTypes);
                if (method != null)
                {
                    method.Invoke(c, null);
                    return;
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction a in Listeners)
                a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        /// <summary>
        /// Only runtime listeners run here; Unity's UnityEvent&lt;T0&gt; also invokes the
        /// persistent calls set up in the Inspector.
        /// </summary>
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in Listeners)
                a(arg0);
        }
    }
}
