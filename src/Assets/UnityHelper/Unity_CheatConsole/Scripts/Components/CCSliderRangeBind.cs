/*
 * Binds two input fields to a Slider's minValue and maxValue. Start shows the current bounds, and
 * each finished edit is applied only if min stays strictly below max; otherwise the field reverts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.Cheating
{
    [RequireComponent(typeof(Slider))]
    public class CCSliderRangeBind : MonoBehaviour
    {
        public Slider slider;
        public InputField minValueInput;
        public InputField maxValueInput;

        // Start is called before the first frame update
        void Start()
        {
            minValueInput.text = slider.minValue.ToString();
            maxValueInput.text = slider.maxValue.ToString();
            minValueInput.onEndEdit.AddListener(OnMinValueChange);
            maxValueInput.onEndEdit.AddListener(OnMaxValueChange);
        }

        private void OnMinValueChange(string value)
        {
            // Unparsable text is ignored and left in the field as typed.
            if(float.TryParse(value,out float _value))
            {
                // Example: with max 10, entering 10 or 12 is refused and the old min is shown
                // again.
                if(_value < slider.maxValue)
                {
                    slider.minValue = _value;
                }
                else
                {
                    minValueInput.text = slider.minValue.ToString();
                }
            }
        }

        private void OnMaxValueChange(string value)
        {
            if (float.TryParse(value, out float _value))
            {
                // The same rule, mirrored: the new max must exceed the current min.
                if (_value > slider.minValue)
                {
                    slider.maxValue = _value;
                }
                else
                {
                    maxValueInput.text = slider.maxValue.ToString();
                }
            }
        }
    }
}
