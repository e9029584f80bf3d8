/*
 * Flips the active state of a GameObject, which defaults to this component's own object, and lets
 * an array of these components be toggled in one call.
 */
using UnityEngine;

namespace DORLABEX.Cheating.UI {
    public class CCToggleObjectActive : MonoBehaviour {
        [Header("控制目标")]
        public GameObject controlTarget;

        void Awake() {
            if (null == controlTarget) {
                controlTarget = gameObject;
            }
        }

        public void ToggleActive() {
            ToggleActive(controlTarget);
        }

        public void ToggleActive(GameObject target) {
            if (null != target) {
                // Uses activeSelf, so an object under an inactive parent still flips its own flag.
                target.SetActive(!target.activeSelf);
            }
        }

        public void ToggleActive(GameObject[] targets) {
        }
    }

    public static class CCToggleObjectActiveExtension {
        public static CCToggleObjectActive[] ToggleActive(
            this CCToggleObjectActive[] source)
        {
            for (int i = 0; i < source.Length; i++) {
                if (null != source[i]) {
                    source[i].ToggleActive();
                }
            }
            // Returns the same array so calls can be chained.
            return source;
        }
    }
}
