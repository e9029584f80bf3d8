/*
 * Closes the enclosing view when its overlay is pressed, as long as that view's
 * closeOnClickOverlay flag is set. Otherwise the component removes itself in Start. TaggedSound is
 * a serializable pair of a tag string and a GameObject.
 */
using DORLABEX.View;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DORLABEX.UI
{
    [System.Serializable]
    public class TaggedSound
    {
        public string tag;
        public GameObject snd;
    }

    public class UIOverlay : MonoBehaviour, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            ViewScriptBase view = GetComponentInParent<ViewScriptBase>();

            if (null != view && view.closeOnClickOverlay)
            {
                view.Close();
            }
        }

        private void Start()
        {
            ViewScriptBase view = GetComponentInParent<ViewScriptBase>();

            if (null == view || !view.closeOnClickOverlay)
            {
                Destroy(this);
            }
        }
    }
}
