/*
 * Wraps an InputField as a value control. Each edit raises _onChange with the raw text. Finishing
 * an edit submits either through the enclosing CCUIViewBase or, when there is none, through this
 * control's own _onSubmit.
 */
using DORLABEX.Cheating.UI;
using UnityEngine;
using UnityEngine.UI;


namespace DORLABEX.Cheating
{
    public class CCTextValueCtrl : CCValueCtrl
    {
        private InputField inputField;
        public System.Type valueRawType;

        /// <summary>
        /// Fetching the field in Awake lets Set and Get work when they are called before Start.
        /// </summary>
        void Awake()
        {
            if (null == inputField)
                inputField = GetComponent<InputField>();
        }
        
        void Start()
        {
            if (null == inputField)
                inputField = GetComponent<InputField>();

            if (null != inputField)
            {
                inputField.onValueChanged.AddListener(OnTextChange);
                inputField.onEndEdit.AddListener(OnTextSubmit);
            }
        }

        private void OnTextChange(string value)
        {
            _onChange.Invoke(value);
        }

        private void OnTextSubmit(string value)
        {
            var rootView = GetComponentInParent<CCUIViewBase>();
            if (null != rootView)
            {
                rootView.OnSubmit();
            }
            else
            {
                _onSubmit.Invoke(Get<string>());
            }
        }

        public override T Get<T>()
        {
            // Convert.ChangeType parses the text, e.g. "12" read as int gives 12, while "abc" or
            // an empty string read as int throws FormatException.
            return (T)System.Convert.ChangeType(inputField.text, typeof(T));
        }

        public override void Set<T>(T newValue)
        {
            var str = newValue as string;
            if (null != str)
                inputField.text = str;
            else
                inputField.text = newValue.ToString();
        }
    }
}
