// Stand-in for DOTween (DG.Tweening): Sequence, a timeline of nested tweens, intervals and callbacks.
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            internal float at;
            internal Tween tween;
            internal TweenCallback callback;
            internal bool done;
        }

        readonly List<Item> items = new List<Item>();
        float lastInsert, lastPos;

        internal Sequence() : base(Ease.Linear)
        {
        }

        public Sequence Append(Tween t) => Insert(duration, t);

        public Sequence Join(Tween t) => Insert(lastInsert, t);

        public Sequence AppendInterval(float interval)
        {
            lastInsert = duration;
            duration += interval;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            foreach (Item it in items)
                it.at += interval;
            duration += interval;
            lastInsert = 0f;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            items.Add(new Item { at = atPosition, callback = callback });
            lastInsert = atPosition;
            if (atPosition > duration)
                duration = atPosition;
            return this;
        }

        Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            t.parent = this;
            atPosition += t.delay;
            t.delay = 0f;
            t.delayDone = true;
            items.Add(new Item { at = atPosition, tween = t });
            lastInsert = atPosition;
            if (atPosition + t.FullDuration > duration)
                duration = atPosition + t.FullDuration;
            return this;
        }

        internal override void Apply(float pos)
        {
            float p = pos >= duration ? duration : duration > 0f ? DOTween.Evaluate(ease, pos / duration) * duration : 0f;
            if (p < lastPos)
            {
                foreach (Item it in items)
                    it.done &= p >= it.at + (it.tween?.FullDuration ?? 0f);
            }
            lastPos = p;
            foreach (Item it in items.OrderBy(i => i.at).ToList())
            {
                if (!active)
                    return;
                if (it.done || p < it.at)
                    continue;
                if (it.tween == null)
                {
                    it.done = true;
                    DOTween.Call(it.callback);
                    continue;
                }
                float full = it.tween.FullDuration;
                it.tween.Goto(p - it.at < full ? p - it.at : full);
                if (p - it.at >= full)
                {
                    it.done = true;
                    DOTween.Call(it.tween.onComplete);
                }
            }
        }
    }
}
