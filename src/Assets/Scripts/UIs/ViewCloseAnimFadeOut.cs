/*
 * A view close animation that fades the parent view's container from alpha 1 to 0 over 0.4 seconds
 * with InOutSine easing, then calls onComplete. A CanvasGroup is added to the container when it
 * has none. Without a parent view or container it only waits 0.1 seconds, ignoring time scale,
 * before calling onComplete.
 */
using DG.Tweening;
using DORLABEX.View;
using System;
using UnityEngine;

namespace JalriDor.UIs
{
    public class ViewCloseAnimFadeOut : ViewAnimationClose
    {
        private Tweener tweener;
        public override void Play(Action onComplete)
        {
            // Stops any earlier fade first, so replaying does not leave two tweens fighting over
            // the alpha.
            Stop();

            var view = GetComponentInParent<ViewScriptBase>();
            if (view && view.container)
            {
                if (!view.container.TryGetComponent<CanvasGroup>(out var canvas))
                {
                    canvas = view.container.gameObject.AddComponent<CanvasGroup>();
                }
                // Alpha is forced to 1 so the fade always starts from fully visible, whatever
                // state the group was in.
                canvas.alpha = 1;
                tweener = canvas.DOFade(0, 0.4f);
                tweener.SetEase(Ease.InOutSine);
                tweener.onComplete = () =>
                {
                    onComplete?.Invoke();
                };
            }
            else
            {
                DOVirtual.DelayedCall(0.1f, () =>
                {
                    onComplete?.Invoke();
                }, true);
            }
        }

        public override void Stop()
        {
            if (tweener != null)
            {
                // Kill does not complete the tween, so a stopped fade never calls its onComplete.
                tweener.Kill();
                tweener = null;
            }
        }
    }
}
