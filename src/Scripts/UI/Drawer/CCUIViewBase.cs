/*
 * Serves as the base MonoBehaviour for the cheat UI views. It holds a CCValueCtrl that stores the
 * value, a submit listener, and title and status Text references. It forwards value listeners and
 * new values to the value control when one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.Cheating.UI
{
    public class CCUIViewBase : MonoBehaviour
    {
        public CCValueCtrl valueCtrl;
        /// <summary>
        /// Subclasses invoke this from OnSubmit with their current value. AddSubmitListener and
        /// RemoveSubmitListener use it without a null check.
        /// </summary>
        protected ValueListener _onSubmit;

        [Header("标题文本")] 
        public Text titleText;

        [Header("底部状态栏文本, 状态栏一般有两个作用，显示提示信息，反馈当前值")] 
        public Text statusText; 
        /// <summary>
        /// The status setters only store these strings; nothing in this class reads them back.
        /// </summary>
        protected string _statusValue;
        protected string _statusMessage;

        public virtual string statusValue
        {
            set => _statusValue = value;
        }

        public virtual string statusMessage
        {
            set => _statusMessage = value;
        }
        
        /// <summary>
        /// Throws unless overridden. CCColorViewController and CCMultlineTextViewController
        /// override it, but CCDropdownViewController does not.
        /// </summary>
        public virtual void OnSubmit()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// With no valueCtrl assigned, the listener is dropped silently, as SetValue drops the
        /// value.
        /// </summary>
        public virtual void AddValueChangeListener<T>(OnValueChange<T> valueChange)
        {
            if (null != valueCtrl)
            {
                valueCtrl.AddValueChangeListener(valueChange);
            }
        }

        public virtual void AddSubmitListener<T>(OnValueChange<T> valueChange)
        {
            _onSubmit.AddListener(valueChange);
        }

        public virtual void RemoveSubmitListener<T>(OnValueChange<T> valueChange)
        {
            _onSubmit.RemoveListener(valueChange);
        }

        public virtual void SetValue<T>(T newValue)
        {
            if (null != valueCtrl)
            {
                valueCtrl.Set(newValue);
            }
        }
    }
}
