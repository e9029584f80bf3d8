// Stand-in for UnityEngine (Unity engine): MonoBehaviour (messages, coroutines, Invoke) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_EnableCalled, m_Started;

        internal void DoAwake()
        {
            if (m_Awoken)
                return;
            m_Awoken = true;
            Messages.Send(this, "Awake");
        }

        internal void DoEnable()
        {
            if (m_EnableCalled || !enabled)
                return;
            m_EnableCalled = true;
            Messages.Send(this, "OnEnable");
        }

        internal void DoDisable()
        {
            if (!m_EnableCalled)
                return;
            m_EnableCalled = false;
            Messages.Send(this, "OnDisable");
        }

        internal void DoStart()
        {
            if (m_Started)
                return;
            m_Started = true;
            Messages.Send(this, "Start");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!m_GameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            Host.coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, Type.EmptyTypes);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null));
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Host.coroutines)
            {
                if (c.m_Owner == this)
                    c.Stop();
            }
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);

        /// <summary>
        /// A negative or tiny nonzero repeatRate is accepted here, unlike Unity, which throws for a
        /// rate at or below 0.00001 other than exactly zero.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (Messages.Find(GetType(), methodName, Type.EmptyTypes) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Host.invokes.Add(new Host.InvokeEntry { owner = this, method = methodName, due = Time.timeAsDouble + time, rate = repeatRate });
        }

        public void CancelInvoke() => Host.invokes.RemoveAll(e => e.owner == (object)this);

        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(e => e.owner == (object)this && e.method == methodName);

    }

    public partial class ScriptableObject : Object
    {
        internal static ScriptableObject Create(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.FillEmpty(so);
            return so;
        }

        internal void SendCreated()
        {
            Messages.Send(this, "Awake");
            Messages.Send(this, "OnEnable");
        }
    }

    // 按名字找消息方法（任意可见性，取最派生的声明）并调用；异常记录后继续
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, Type[] args)
        {
            var key = (type, name, args.Length);
            if (s_Cache.TryGetValue(key, out MethodInfo found))
                return found;
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                found = t.GetMethod(name, flags, null, args, null);
                if (found != null)
                    break;
            }
            s_Cache[key] = found;
            return found;
        }

        internal static void Send(Object target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name, arg == null ? Type.EmptyTypes : new[] { arg.GetType() });
            if (m == null)
                return;
            try
            {
                object r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null);
                if (r is IEnumerator e && target is MonoBehaviour mb)
                    mb.StartCoroutine(e);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex, target);
            }
        }
    }
}
