/*
 * Adds press feedback to a UI Button: the transform shrinks to 95% while the pointer is held
 * inside, pops to 110% and back on release inside, and snaps to its original scale on leaving
 * while held. isDown and isEnter track the pointer, so a press only shrinks the button while the
 * pointer is over it and re-entry while held shrinks it again. For a button that is not
 * interactable, a press starts a short horizontal shake instead, and isActive is off until the
 * shake ends, so all pointer events are ignored meanwhile.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JalriDor.UIs
{
    /// <summary>
    /// 鼠标按住变小，抬起变大 退出归位。
    /// </summary>
    [DisallowMultipleComponent]
    public class ButtonAction : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
    {
        public bool isActive = true;
        private bool isDown;
        private bool isEnter;
        private Vector3 myScale;
        private Button _button;
        void Awake()
        {
            // The scale at Awake is the rest scale that every tween scales from and returns to.
            myScale = transform.localScale;
            _button = GetComponent<Button>();
        }

        void Start()
        {
            isDown = false;
            isEnter = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (isActive)
            {
                isDown = true;
                if (isEnter)
                {
                    if (_button.interactable)
                        transform.DOScale(myScale * 0.95f, 0.1f);
                    else
                    {
                        // Turned off so further pointer events during the shake do nothing; the
                        // shake's onComplete turns it back on.
                        isActive = false;
                        var shake = transform.DOShakePosition(0.3f, new Vector3(10f, 0, 0), 10);
                        shake.onComplete = () =>
                        {
                            isActive = true;
                        };
                    }
                }
            }
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            if (isActive)
            {
                if (isDown)
                {
                    isDown = false;
                    if (isEnter)
                    {
                        // The release pop takes 0.016s up to 110%, then 0.1s back to the rest
                        // scale.
                        Sequence sequence = DOTween.Sequence();
                        if (_button.interactable)
                        {
                            sequence.Append(transform.DOScale(myScale * 1.1f, 0.016f));
                            sequence.Append(transform.DOScale(myScale, 0.1f));
                        }
                    }
                }
            }


        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (isActive)
            {
                isEnter = true;
                if (isDown)
                {
                    if (_button.interactable)
                        transform.DOScale(myScale * 0.95f, 0.1f);
                }
            }

        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (isActive)
            {
                if (isEnter)
                {
                    isEnter = false;
                    if (isDown)
                    {
                        if (_button.interactable)
                        {
                            // Killing the transform's tweens first keeps a running shrink from
                            // overriding the instant reset to the rest scale.
                            transform.DOKill();
                            transform.DOScale(myScale, 0f);
                        }
                    }
                }
            }

        }
    }
}
