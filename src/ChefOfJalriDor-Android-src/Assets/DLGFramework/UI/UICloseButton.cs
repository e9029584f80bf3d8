/*
 * Makes a proxied button close the nearest ViewScriptBase above it. In Start it adds a handler to
 * the sibling UIButtonProxy's onClick signal, and each click calls Close on that view.
 * UIButtonProxy also picks the close-button sounds when this component is present.
 */
using DORLABEX.Logging;
using DORLABEX.UI;
using DORLABEX.View;
using UnityEngine;

namespace DORLABEX.UI
{
    [RequireComponent(typeof(UIButtonProxy))]
    public class UICloseButton : MonoBehaviour
    {
        private const string TAG = nameof(UICloseButton);
        private void RegisterButtonEvent()
        {
            var uiBtn = GetComponent<UIButtonProxy>();
            if (null != uiBtn)
            {
                uiBtn.onClick.Add(OnButtonClick, 1000, false);
            }
            else
            {
                TLog.Error(TAG, "UIButtonProxy null");
            }
        }

        void OnButtonClick()
        {
            // The view is looked up on every click rather than cached, and no view found means
            // nothing happens.
            var view = GetComponentInParent<ViewScriptBase>();
            if (null != view)
            {
                view.Close();
            }
        }

        void Start()
        {
            RegisterButtonEvent();
        }
    }
}
