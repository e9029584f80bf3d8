// Stand-in for UnityEngine (Unity engine): Animator keeping its parameters, Animation sending its clip's events, clips and controllers (nothing is animated).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        // 稳定的名字散列（FNV-1a）
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
                h = (h ^ b) * 16777619;
            return (int)h;
        }

        /// <summary>
        /// Any id is kept, even one the controller lacks, and nothing reads these values; Unity
        /// feeds them to the animator's state machine and warns about unknown parameters.
        /// </summary>
        public void SetFloat(int id, float value) => m_Parameters[id] = value;
        public void SetBool(int id, bool value) => m_Parameters[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetInteger(int id, int value) => m_Parameters[id] = value;
        public void SetTrigger(int id) => m_Parameters[id] = true;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
    }

    public partial class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public partial class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    [Serializable]
    public partial class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    [Serializable]
    public partial class AnimationCurve
    {
    }

    // 不做动画：播放默认剪辑只是按时把它的动画事件发给物体上的脚本
    public partial class Animation : Behaviour
    {
        public AnimationClip clip;

        readonly List<Host.InvokeEntry> m_Events = new List<Host.InvokeEntry>();
        double m_End = double.MinValue;

        bool playing => Time.timeAsDouble < m_End;

        public bool Play()
        {
            if (!playing)
                Restart();
            // True even with no clip; Unity returns false when there is no clip to play.
            return true;
        }

        public void Rewind()
        {
            if (playing)
                Restart();
        }

        void Restart()
        {
            Host.invokes.RemoveAll(m_Events.Contains);
            m_Events.Clear();
            if (clip == null)
                return;
            m_End = Time.timeAsDouble + clip.length;
            foreach (AnimationEvent e in clip.events)
            {
                foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                    m_Events.Add(new Host.InvokeEntry { owner = mb, method = e.functionName, due = Time.timeAsDouble + e.time });
            }
            Host.invokes.AddRange(m_Events);
        }
    }
}
