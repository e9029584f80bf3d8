/*
 * Fires onClick once six clicks arrive in a run, each within clickInterval seconds of the one
 * before, timed with unscaled time so timeScale does not matter.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace DORLABEX.UI
{
    public class ContinuousClicks : MonoBehaviour, IPointerClickHandler
    {
        public delegate void OnClick();

        public event OnClick onClick = delegate { };

        protected int _clickCount = 0;

        protected float _clickInterval = 0.2f;
        public float clickInterval
        {
            set
            {
                _clickInterval = value;
            }

            get
            {
                return _clickInterval;
            }
        }

        protected float _lastClickTime = 0f;

        public void OnPointerClick(PointerEventData pointerEventData)
        {
            float time = Time.unscaledTime;
            float delta = time - _lastClickTime;

            // A zero count accepts any gap, so the click after a reset starts a new run; with
            // 0.2s, clicks 0.1s apart reach six, but a 0.3s gap restarts the count at 1.
            if (0 == _clickCount || delta <= _clickInterval)
            {
                _lastClickTime = time;
                ++_clickCount;

                if (_clickCount >= 6)
                {
                    _clickCount = 0;
                    onClick();
                }
            }
            else
            {
                _lastClickTime = time;
                _clickCount = 1;
            }
        }
    }
}
