/*
 * Keeps a Slider and an input field in step both ways: slider changes rewrite the text, and a
 * finished edit that parses sets the slider value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.Cheating
{
    [RequireComponent(typeof(Slider))]
    public class CCSliderValueBind : MonoBehaviour
    {
        public Slider slider;
        public InputField valueInput;

        bool _started;
        // Start is called before the first frame update
        void Start()
        {
            _started = true;
            valueInput.text = slider.value.ToString();
            slider.onValueChanged.AddListener(OnSliderValueChange);
            valueInput.onEndEdit.AddListener(OnValueInputEnd);
        }

        private void OnSliderValueChange(float newValue)
        {
            valueInput.text = newValue.ToString();
        }

        private void OnValueInputEnd(string value)
        {
            Debug.Log("OnValueInputEnd");
            if(float.TryParse(value,out float _value))
            {
                // The Slider clamps the value to its range; if the value changes, onValueChanged
                // fires and rewrites the text with the clamped value.
                slider.value = _value;
            }
        }
    }
}
