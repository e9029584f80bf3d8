// Stand-in for DOTween (DG.Tweening): DOTween / DOVirtual, the eases and the tween loop driven by Host's frames.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            // Frames come from Host's frame event rather than from DOTween's own update component,
            // and Host's reset drops every tween without completing it or firing its callbacks.
            Host.onFrameUpdate += Update;
            Host.onReset += tweens.Clear;
        }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Float(null, getter, setter, endValue, duration);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new Tweener<int>(null, getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t));

        internal static Tweener<float> Float(UnityEngine.Object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new Tweener<float>(target, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t) { scalar = f => f };

        internal static void Add(Tween t) => tweens.Add(t);

        internal static void Remove(Tween t) => tweens.Remove(t);

        internal static void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // 新建的 tween 从下一帧开始播放；目标已销毁的 tween 被安全销毁
        static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.parent != null || t.createdFrame == Time.frameCount)
                    continue;
                if (t.TargetGone)
                {
                    t.active = false;
                    continue;
                }
                try
                {
                    t.Advance(t.independent ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.active = false;
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static float Evaluate(Ease ease, float time)
        {
            const double s = 1.70158;
            double x = time;
            switch (ease)
            {
                case Ease.OutQuad:
                    return (float)(-x * (x - 2));
                case Ease.InCubic:
                    return (float)(x * x * x);
                case Ease.OutSine:
                    return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine:
                    return (float)(-0.5 * (Math.Cos(Math.PI * x) - 1));
                case Ease.OutExpo:
                    return time >= 1f ? 1f : (float)(1 - Math.Pow(2, -10 * x));
                case Ease.InBack:
                    return (float)(x * x * ((s + 1) * x - s));
                case Ease.OutBack:
                    x -= 1;
                    return (float)(x * x * ((s + 1) * x + s) + 1);
                default:
                    return time;
            }
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence s = DOTween.Sequence().AppendInterval(delay);
            s.onComplete = callback;
            s.independent = ignoreTimeScale;
            return s;
        }
    }
}
