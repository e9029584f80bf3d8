// Stand-in for DOTween (DG.Tweening): the UI module shortcuts (CanvasGroup and Graphic fades, Slider, ScrollRect).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        // Image 与 TextMeshPro 文本都是 Graphic：只改颜色的 alpha
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.Float(target, () => target.color.a, a => target.color.a = a, endValue, duration);

        /// <summary>
        /// Unlike DOTween, this DOValue and the DOVerticalNormalizedPos below take no snapping
        /// argument.
        /// </summary>
        public static Tweener DOValue(this Slider target, float endValue, float duration) =>
            DOTween.Float(target, () => target.value, v => target.value = v, endValue, duration);

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration) =>
            DOTween.Float(target, () => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration);
    }
}
