/*
 * Provides a timer-based animation component. Play stores the completion callback and fires it one
 * second later through Unity's Invoke, and Stop cancels that pending call and drops the callback.
 * The open and close subclasses add nothing but give distinct types for GetComponent lookups.
 */
using System;
using UnityEngine;

namespace DORLABEX.View
{
    public class ViewAnimationBase : MonoBehaviour
    {
        protected Action _onComplete;
        
        public virtual void Play(Action onComplete)
        {
            _onComplete = onComplete;
            // Cancelling first means a repeated Play restarts the one-second wait instead of
            // firing twice.
            CancelInvoke(nameof(_LetItGo));
            Invoke(nameof(_LetItGo), 1f);
        }

        public virtual void Stop()
        {
            CancelInvoke(nameof(_LetItGo));
            _onComplete = null;
        }

        private void _LetItGo()
        {
            _onComplete?.Invoke();
        }
    }

    public class ViewAnimationClose : ViewAnimationBase
    {
    }

    public class ViewAnimationOpen : ViewAnimationBase
    {
    }
}
