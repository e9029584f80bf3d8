/*
 * Base for value controls: subclasses read and write their value through Get and Set, and the
 * listener methods add or remove callbacks on the change and submit ValueListener fields, which
 * subclasses invoke when their value changes or is submitted.
 */
using UnityEngine;

namespace DORLABEX.Cheating {
    public abstract class CCValueCtrl : MonoBehaviour {
        protected ValueListener _onChange;
        protected ValueListener _onSubmit;

        public abstract T Get<T>();

        public abstract void Set<T>(T newValue);

        public virtual void AddValueChangeListener<T>(OnValueChange<T> valueChange) {
            _onChange.AddListener(valueChange);
        }

        public virtual void RemoveValueChangeListener<T>(OnValueChange<T> valueChange) {
            _onChange.RemoveListener(valueChange);
        }

        public virtual void AddValueSubmitListener<T>(OnValueChange<T> valueSubmit) {
            _onSubmit.AddListener(valueSubmit);
        }

        public virtual void RemoveValueSubmitListener<T>(OnValueChange<T> valueSubmit) {
            _onSubmit.RemoveListener(valueSubmit);
        }
    }
}
