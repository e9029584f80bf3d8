/*
 * Marks an object as a target for TouchRaycast and forwards down, up, click and raycast
 * notifications to UnityEvents, through virtual methods that subclasses can override. Every
 * enabled receiver is kept in a static list, so SetAllDisabled can lock or unlock all of them at
 * once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace JalriDor.Games
{
    public class TouchRayReceiver : MonoBehaviour
    {
        [Header("是否是射线检测目标")]
        public bool raycastTarget = true;
        [Header("是否可以点击")]
        public bool interactable = true;

        private static List<TouchRayReceiver> touchRayReceivers = new List<TouchRayReceiver>();

        /// <summary>
        /// Last value passed to SetAllDisabled. Receivers enabled later copy it in OnEnable, so
        /// they join the current global lock state.
        /// </summary>
        private static bool isAlreadyDisabled;

        [HideInInspector]
        public bool isDisabled;

        [HideInInspector]
        public OnTouchEvent onDown;

        [HideInInspector]
        public OnTouchEvent onUp;

        [HideInInspector]
        public OnTouchEvent onClick;

        [HideInInspector]
        public OnTouchEvent onRaycast;

        private void OnEnable()
        {
            isDisabled = isAlreadyDisabled;
            touchRayReceivers.Add(this);
        }

        private void OnDisable()
        {
            touchRayReceivers.Remove(this);
        }

        /// <summary>
        /// Changes interactable, which is separate from isDisabled. TouchRaycast needs
        /// raycastTarget and interactable to be true and isDisabled to be false.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            interactable = enabled;
        }

        public void SetDisabled(bool isDisabled)
        {
            this.isDisabled = isDisabled;
        }

        public virtual void OnDown(RaycastHit hit)
        {
            onDown?.Invoke();
        }

        public virtual void OnUp(RaycastHit hit)
        {
            onUp?.Invoke();
        }

        public virtual void OnClick(RaycastHit hit)
        {
            onClick?.Invoke();
        }

        public virtual void OnRaycast(RaycastHit hit)
        {
            onRaycast?.Invoke();
        }

        public static void SetAllDisabled(bool isDisabled)
        {
            SetAllDisabled(isDisabled, null);
        }

        /// <summary>
        /// The ignore receiver gets the opposite state, so SetAllDisabled(true, popup) locks every
        /// receiver except popup and leaves popup usable.
        /// </summary>
        public static void SetAllDisabled(bool isDisabled, TouchRayReceiver ignore)
        {
            isAlreadyDisabled = isDisabled;
            for (int i = 0; i < touchRayReceivers.Count; i++)
            {
                if (ignore != touchRayReceivers[i])
                {
                    touchRayReceivers[i].SetDisabled(isDisabled);
                }
                else
                {
                    touchRayReceivers[i].SetDisabled(!isDisabled);
                }
            }
        }

        [Serializable] public class OnTouchEvent : UnityEvent { }
    }
}
