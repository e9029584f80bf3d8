// Stand-in for UnityEngine (Unity engine): coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        double m_ResumeAt;
        int m_LastStep;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            m_Owner = owner;
            m_Stack.Push(root);
        }

        internal void Stop() => m_Done = true;

        // 帧循环中是否该继续：WaitForEndOfFrame 只在帧末，其他的至少等到下一帧
        internal bool Ready(bool endOfFrame)
        {
            if (m_Done)
                return false;
            if (m_Wait is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame || m_LastStep >= Time.frameCount)
                return false;
            switch (m_Wait)
            {
                case WaitForSeconds _:
                    return Time.timeAsDouble >= m_ResumeAt - 1e-6;
                case Coroutine c:
                    return c.m_Done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        internal void Step()
        {
            m_LastStep = Time.frameCount;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, m_Owner);
                    m_Done = true;
                    return;
                }
                if (m_Done)
                    return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                if (y is Coroutine c && c.m_Done)
                    continue;
                m_Wait = y;
                if (y is WaitForSeconds w)
                    m_ResumeAt = Time.timeAsDouble + w.m_Seconds;
                return;
            }
        }

        void Finish()
        {
            m_Done = true;
            foreach (Coroutine waiter in Host.coroutines.ToArray())
            {
                if (!waiter.m_Done && waiter.m_Wait == this)
                    waiter.Step();
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) => m_Seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_Seconds;
        double m_Until = -1;

        public WaitForSecondsRealtime(float time) => m_Seconds = time;

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0)
                    m_Until = Time.realtimeAsDouble + m_Seconds;
                if (Time.realtimeAsDouble < m_Until - 1e-6)
                    return true;
                m_Until = -1;
                return false;
            }
        }
    }

    // 异步加载在下一帧完成，如 Unity 至少跨一帧
    public partial class AsyncOperation : YieldInstruction
    {
        readonly int m_Frame = Time.frameCount;

        public bool isDone => Time.frameCount > m_Frame;
    }

    public partial class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
