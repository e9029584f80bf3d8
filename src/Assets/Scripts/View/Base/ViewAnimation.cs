/*
 * Defines a Play/Stop animation interface whose base members do nothing, so the base type can
 * stand where no animation is wanted. ViewAnimationDOTween keeps the view passed to its
 * constructor and a target GameObject, which SetTweenGO replaces on each call.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace DORLABEX.View
{
    public class ViewAnimation
    {
        public virtual void Play(Action onComplete)
        {
        }

        public virtual void Stop()
        {
        }
    }

    public class ViewAnimationDOTween : ViewAnimation
    {
        protected ViewScriptBase _view;
        protected int _playCount;

        private GameObject _tweenGO;
        private int _tweenCount;
        private int _tweenCompleted;
        private Action _onAllComplete;
        private List<Tween> _tweens;

        public ViewAnimationDOTween(ViewScriptBase view)
        {
            _view = view;
        }

        public void SetTweenGO(GameObject go)
        {
            _tweenGO = go;
        }

        public override void Play(Action onComplete)
        {
        }

        public override void Stop()
        {
        }
    }
}
