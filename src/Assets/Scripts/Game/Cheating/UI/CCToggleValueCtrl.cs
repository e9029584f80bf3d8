/*
 * Adapts a Unity Toggle to CCValueCtrl: each isOn change goes to the change listeners, and Get
 * converts isOn to the requested type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.Cheating {
    public partial class CCToggleValueCtrl : CCValueCtrl {
        public Toggle target;
        private bool _started;

        private void Awake() {
            if (null == target) {
                target = GetComponent<Toggle>();
            }
        }

        private void Start() {
            _started = true;
            if (null == target) {
                target = GetComponent<Toggle>();
            }

            if (null != target) target.onValueChanged.AddListener(OnValueChange);
        }

        public void SetTarget(Toggle target) {
            if (null != target && target != this.target) {
                this.target = target;
                // Before Start has run, only the field is set, and Start subscribes whichever
                // target is current then, so it is not subscribed twice.
                if (_started) target.onValueChanged.AddListener(OnValueChange);
            }
        }

        private void OnValueChange(bool value) {
            _onChange.Invoke(value);
        }

        public override T Get<T>() {
            // For example, Get<int>() returns 1 when on and 0 when off.
            return (T) System.Convert.ChangeType(target.isOn, typeof(T));
        }
    }
}
