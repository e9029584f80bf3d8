/*
 * Plays a view's opening animation with DOTween. Play finds the nearest ViewScriptBase above this
 * object and resets that view's container to its rest pose. It then starts four From tweens: the
 * container drops from 960 units up, unrotates, grows from a fifth of its size and fades in. The
 * running tweens live in _tweens, which Play, Stop and each tween's completion handler all share.
 * The caller's callback runs once the last tween ends, and Play calls Stop first so a replay never
 * overlaps the previous run.
 */
using DG.Tweening;
using DORLABEX.View;
using UnityEngine;

namespace DORLABEX.Demo
{
    /// <summary>
    /// UI对象自动生成的动画创建代码，【请勿手动修改！】
    /// </summary>
    public class ViewOpenAnimGeneral : ViewAnimationOpen
    {
        /// <summary>
        /// Null while idle; otherwise holds the tweens that are still running.
        /// </summary>
        private System.Collections.Generic.List<Tween> _tweens;

        public override void Play(System.Action onComplete)
        {
            Stop();

            var toUIView = GetComponentInParent<ViewScriptBase>();
            if (toUIView && toUIView.container)
            {
                // A From tween ends at the value its target holds when the tween is created.
                // Resetting first makes every run end at position zero, no rotation, unit scale
                // and full alpha, even if the previous run was stopped halfway.
                toUIView.container.transform.localPosition = Vector3.zero;
                toUIView.container.transform.localRotation = Quaternion.identity;
                toUIView.container.transform.localScale = Vector3.one;
                if (toUIView.container.TryGetComponent<CanvasGroup>(out var toGroup))
                {
                    toGroup.alpha = 1;
                }

                _tweens = CreateTweens(toUIView.container.gameObject);

                // Nulls are dropped before the handlers are attached, so the completion count
                // waits only on real tweens.
                _tweens.RemoveAll((item) => { return item == null; });
                foreach (var t in _tweens)
                {
                    if(t == null)
                    {
                        continue; // 跳过空动画
                    }
                    
                    // Each handler removes its own tween, and the handler that empties the list
                    // clears the field and calls onComplete. The callback therefore fires once,
                    // when the longest tween ends: the 0.8 s rotation outlasts the three 0.6 s
                    // tweens, so it fires about 0.8 s of scaled time after Play. Stop kills
                    // without completing, so no handler runs and an interrupted Play never calls
                    // its onComplete.
                    t.OnComplete(() =>
                    {
                        _tweens.Remove(t);
                        if (_tweens.Count == 0)
                        {
                            _tweens = null;
                            onComplete?.Invoke();
                        }
                    });
                    t.Play();
                }
            }
            else
            {
                
                // The final true makes the 0.1 s delay run in real time, while the tweens use
                // SetUpdate(false) and follow Time.timeScale.
                DOVirtual.DelayedCall(0.1f,()=>{onComplete?.Invoke();},true);
            }
        }

        public override void Stop()
        {
            if (_tweens != null)
            {
                foreach (var t in _tweens)
                {
                    t.Kill(false);
                }

                _tweens = null;

            }

        }

        /// <summary>
        /// Every GameObject has a Transform, so the three transform tweens are always added. A
        /// CanvasGroup is added when missing, so the list always holds four tweens: move, rotate,
        /// scale, fade. The added CanvasGroup stays on the container, and later runs find it.
        /// </summary>
        private static System.Collections.Generic.List<Tween> CreateTweens(GameObject go)
        {
            var outTweens = new System.Collections.Generic.List<Tween>();

            //位置
            var transform = go.GetComponent<Transform>();
            if (transform)
            {
                outTweens.Add(CreateAnim1000(transform));
            }


            //旋转
            var transform1 = go.GetComponent<Transform>();
            if (transform1)
            {
                outTweens.Add(CreateAnim1001(transform1));
            }


            //缩放
            var transform2 = go.GetComponent<Transform>();
            if (transform2)
            {
                outTweens.Add(CreateAnim1002(transform2));
            }


            //透明
            var group = go.GetComponent<CanvasGroup>();
            if (group)
            {
                outTweens.Add(CreateAnim1003(group));

            }
            else
            {
                group = go.AddComponent<CanvasGroup>();
                outTweens.Add(CreateAnim1003(group));
            }


            return outTweens;
        }


        private static Tween CreateAnim1000(Transform target)
        {
            // From(false) treats the vector as an absolute start. The container starts at local
            // (0,960,0) and moves to (0,0,0) over 0.6 s, overshooting slightly with OutBack before
            // settling.
            var t = target.DOLocalMove(new Vector3(0, 960, 0), 0.6f, false);
            t.From(false);
            t.SetDelay(0);
            t.SetLoops(1, LoopType.Restart);
            t.SetEase(Ease.OutBack);
            t.SetUpdate(false);
            return t;
        }
        private static Tween CreateAnim1001(Transform target)
        {
            // Turns from (60,-25,45) degrees back to no rotation in 0.8 s, the longest of the four
            // tweens. RotateMode.Fast takes the shortest way round.
            var t = target.DOLocalRotate(new Vector3(60, -25, 45), 0.8f, RotateMode.Fast);
            t.From(false);
            t.SetDelay(0);
            t.SetLoops(1, LoopType.Restart);
            t.SetEase(Ease.OutBack);
            t.SetUpdate(false);
            return t;
        }
        private static Tween CreateAnim1002(Transform target)
        {
            // Scales from 0.2 up to 1 over 0.6 s; OutExpo makes most of the growth happen early.
            var t = target.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.6f);
            t.From(false);
            t.SetDelay(0);
            t.SetLoops(1, LoopType.Restart);
            t.SetEase(Ease.OutExpo);
            t.SetUpdate(false);
            return t;
        }
        private static Tween CreateAnim1003(CanvasGroup target)
        {
            // Fades alpha from 0 to the 1 set in Play, over 0.6 s. A CanvasGroup freshly added by
            // CreateTweens starts at alpha 1, so it ends at 1 as well.
            var t = target.DOFade(0, 0.6f);
            t.From(false);
            t.SetDelay(0);
            t.SetLoops(1, LoopType.Restart);
            t.SetEase(Ease.OutExpo);
            t.SetUpdate(false);
            return t;
        }
    }
}
