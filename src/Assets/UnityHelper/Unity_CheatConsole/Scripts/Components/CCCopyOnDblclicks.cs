/*
 * On a double click, copies copyTarget's text to the system clipboard and logs it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DORLABEX.Cheating
{
    public class CCCopyOnDblclicks : MonoBehaviour, IPointerClickHandler
    {
        [Header("复制目标")]
        public CCCopyable copyTarget;

        void Awake()
        {
            Graphic graphic = GetComponent<Graphic>();
            // Forces the Graphic to take raycasts; otherwise pointer clicks never reach this
            // handler.
            if (graphic.raycastTarget == false)
            {
                graphic.raycastTarget = true;
            }
        }


        public void OnPointerClick(PointerEventData eventData)
        {
            int clickCount = eventData.clickCount;

            // A third rapid click reports 3, so only the second click copies.
            if (2 == clickCount && null != copyTarget)
            {
                GUIUtility.systemCopyBuffer = copyTarget.GetText();
                Debug.LogFormat("Copy: {0}", copyTarget.GetText());
            }
        }
    }
}
