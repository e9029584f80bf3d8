// Stand-in for DOTween (DG.Tweening): Tween / Tweener, their callbacks and the enums the game uses.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// These enums are cut down from DOTween's. Ease keeps only these eight of DOTween's many
    /// curves, such as the InQuad, Elastic and Bounce families. LoopType lacks Incremental,
    /// RotateMode lacks WorldAxisAdd, and ScrambleMode has only None.
    /// </summary>
    public enum Ease { Linear, OutQuad, InCubic, OutSine, InOutSine, OutExpo, InBack, OutBack }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    public enum ScrambleMode { None }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        public TweenCallback onUpdate;

        internal UnityEngine.Object target;
        internal Sequence parent;
        internal Ease ease;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool active = true, started, delayDone, independent, speedBased, relative;
        internal readonly int createdFrame = UnityEngine.Time.frameCount;

        internal Tween(Ease defaultEase)
        {
            ease = defaultEase;
            DOTween.Add(this);
        }

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        public void Kill(bool complete = false)
        {
            if (!active || parent != null)
                return;
            if (complete && loops >= 0)
            {
                delayDone = true;
                Goto(FullDuration);
                DOTween.Call(onComplete);
            }
            active = false;
        }

        // 根 tween 每帧推进（延时、循环、完成后自动销毁）
        internal void Advance(float dt)
        {
            if (!delayDone)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                    return;
                dt = elapsedDelay - delay;
                delayDone = true;
            }
            Startup();
            position += dt;
            if (position < FullDuration)
            {
                Goto(position);
                return;
            }
            Goto(FullDuration);
            if (!active)
                return;
            DOTween.Call(onComplete);
            active = false;
        }

        internal void Goto(float pos)
        {
            Startup();
            int loop = duration > 0f ? (int)(pos / duration) : 0;
            float local = pos - loop * duration;
            if (loops >= 0 && loop >= loops)
            {
                loop = loops - 1;
                local = duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                local = duration - local;
            Apply(local);
            DOTween.Call(onUpdate);
        }

        void Startup()
        {
            if (started)
                return;
            started = true;
            OnStartup();
        }

        internal virtual void OnStartup()
        {
        }

        internal abstract void Apply(float pos);
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() : base(Ease.OutQuad)
        {
        }

        public abstract Tweener From(bool isRelative);

        public abstract Tweener From(float fromValue, bool setImmediately = true);
    }

    internal sealed class Tweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        internal Func<T, T, T> add;
        internal Func<float, T> scalar;
        internal Func<T, T, float> distance;
        internal Func<T, T, T> adjustEnd;
        T start, end;
        bool fromSet;

        internal Tweener(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void OnStartup()
        {
            if (!fromSet)
                start = getter();
            if (relative && !fromSet)
                end = add(start, end);
            if (adjustEnd != null)
                end = adjustEnd(start, end);
            // 按速度：duration 表示每秒的单位数（嵌套在 Sequence 中时无效）
            if (speedBased && parent == null && distance != null && duration > 0f)
                duration = distance(start, end) / duration;
        }

        internal override void Apply(float pos)
        {
            if (TargetGone)
                return;
            float t = duration > 0f ? DOTween.Evaluate(ease, pos / duration) : 1f;
            setter(lerp(start, end, t));
        }

        public override Tweener From(bool isRelative)
        {
            T current = getter();
            start = isRelative ? add(current, end) : end;
            end = current;
            fromSet = true;
            setter(start);
            return this;
        }

        public override Tweener From(float fromValue, bool setImmediately = true)
        {
            start = scalar(fromValue);
            fromSet = true;
            if (setImmediately)
                setter(start);
            return this;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
