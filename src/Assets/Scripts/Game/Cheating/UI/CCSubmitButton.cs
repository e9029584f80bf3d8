/*
 * Forwards clicks on this GameObject's Button to the nearest CCUIViewBase on this object or its
 * parents by calling OnSubmit; without such a view, clicks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.Cheating.UI {
    public class CCSubmitButton : MonoBehaviour {
        private CCUIViewBase _rootView;

        void Start() {
            Button button = GetComponent<Button>();
            if (null != button) {
                button.onClick.AddListener(OnButtonClick);
            }

            _rootView = GetComponentInParent<CCUIViewBase>();
        }

        private void OnButtonClick() {
            if (_rootView) {
                _rootView.OnSubmit();
            }
        }
    }
}
