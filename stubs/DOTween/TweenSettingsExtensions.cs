// Stand-in for DOTween (DG.Tweening): the chained settings of a tween (ease, delay, loops, update mode, callbacks).
namespace DG.Tweening
{
    /// <summary>
    /// Each setter only stores its value on the tween; DOTween returns a null or killed tween
    /// unchanged, while a null tween here throws NullReferenceException.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween
        {
            t.speedBased = isSpeedBased;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independent = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // tween 创建后即自动播放
        public static T Play<T>(this T t) where T : Tween => t;
    }
}
