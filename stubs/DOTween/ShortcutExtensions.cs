// Stand-in for DOTween (DG.Tweening): the Transform shortcuts (move, rotate, scale, jump, punch, shake) and DOKill.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            V3(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.Float(target, () => target.position.y, y => target.position = Snap(new Vector3(target.position.x, y, target.position.z), snapping), endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            V3(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            DOTween.Float(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            new Tweener<Quaternion>(target, () => target.rotation, q => target.rotation = q, endValue, duration, Quaternion.SlerpUnclamped);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                Quaternion from = Quaternion.identity;
                return V3(target, () => { from = target.localRotation; return Vector3.zero; }, v => target.localRotation = from * Quaternion.Euler(v), endValue, duration);
            }
            Tweener<Vector3> t = V3(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration);
            // Fast：每个轴走最短的角度
            if (mode == RotateMode.Fast)
                t.adjustEnd = (s, e) => s + new Vector3(DeltaAngle(s.x, e.x), DeltaAngle(s.y, e.y), DeltaAngle(s.z, e.z));
            return t;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>
        /// Returns a single Tweener that adds the hop height to a straight-line path, whereas
        /// DOTween's DOJump returns a Sequence.
        /// </summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
            V3(target, () => target.position, v => target.position = v, endValue, duration, Jump(jumpPower, numJumps)).SetEase(Ease.Linear);

        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
            V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Jump(jumpPower, numJumps)).SetEase(Ease.Linear);

        // 衰减振荡，结束时回到起始值
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10) =>
            Offset(target, () => target.localScale, v => target.localScale = v, duration, t => punch * (Mathf.Sin(Mathf.PI * vibrato * t) * (1f - t)));

        /// <summary>
        /// The randomness argument is ignored in this stub, while DOTween uses it to vary the
        /// direction of each shake.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping) =>
            Offset(target, () => target.position, v => target.position = Snap(v, snapping), duration, Shake(duration, new Vector3(strength, strength, strength), vibrato));

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato) =>
            Offset(target, () => target.position, v => target.position = v, duration, Shake(duration, strength, vibrato));

        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato = 10) =>
            Offset(target, () => target.localScale, v => target.localScale = v, duration, Shake(duration, new Vector3(strength, strength, strength), vibrato));

        /// <summary>
        /// Returns nothing here, whereas DOTween's DOKill returns the number of tweens it killed.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false)
        {
            foreach (Tween t in DOTween.tweens.ToArray())
            {
                if (t.parent == null && ReferenceEquals(t.target, target))
                    t.Kill(complete);
            }
        }

        internal static Tweener<Vector3> V3(UnityEngine.Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, Func<Vector3, Vector3, float, Vector3> lerp = null) =>
            new Tweener<Vector3>(target, getter, setter, endValue, duration, lerp ?? Vector3.LerpUnclamped)
            {
                add = (a, b) => a + b,
                scalar = f => new Vector3(f, f, f),
                distance = Vector3.Distance,
            };

        static Tweener Offset(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Func<float, Vector3> offset) =>
            V3(target, getter, setter, Vector3.zero, duration, (s, e, t) => s + offset(t)).SetEase(Ease.Linear);

        // 跳跃：直线插值加上 numJumps 段抛物线高度
        static Func<Vector3, Vector3, float, Vector3> Jump(float jumpPower, int numJumps) => (s, e, t) =>
        {
            float phase = t * numJumps - (float)Math.Floor(t * numJumps);
            float height = t > 0f && t < 1f ? 4f * jumpPower * phase * (1f - phase) : 0f;
            return Vector3.LerpUnclamped(s, e, t) + Vector3.up * height;
        };

        // 震动：约 vibrato*duration 个强度内的随机点（强度逐渐衰减），最后回到起点
        static Func<float, Vector3> Shake(float duration, Vector3 strength, int vibrato)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            Vector3[] points = null;
            return t =>
            {
                if (points == null)
                {
                    points = new Vector3[n + 1];
                    for (int i = 1; i < n; i++)
                    {
                        float fade = 1f - (i - 1f) / (n - 1);
                        points[i] = new Vector3(UnityEngine.Random.Range(-strength.x, strength.x), UnityEngine.Random.Range(-strength.y, strength.y), UnityEngine.Random.Range(-strength.z, strength.z)) * fade;
                    }
                }
                float f = Mathf.Clamp01(t) * n;
                int k = Math.Min((int)f, n - 1);
                return Vector3.LerpUnclamped(points[k], points[k + 1], f - k);
            };
        }

        static Vector3 Snap(Vector3 v, bool snapping) =>
            snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }
    }
}
