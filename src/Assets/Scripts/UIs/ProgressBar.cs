/*
 * Wraps a Slider and, after each change of its maximum or value, recolors the fill image from the
 * gradient at the slider's normalized value, e.g. value 50 of 200 takes the gradient's color at
 * 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.UIs
{
    public class ProgressBar : MonoBehaviour
    {

        public Slider slider;
        public Image fill;
        public Gradient gradient;

        /// <summary>
        /// Sets a new maximum and fills the bar completely.
        /// </summary>
        public void SetMaxValue(int maxValue)
        {
            slider.maxValue = maxValue;
            slider.value = maxValue;
            fill.color = gradient.Evaluate(slider.normalizedValue);
        }

        public void SetMaxValue(float maxValue)
        {
            // An unchanged maximum returns early so the current value is not reset to full.
            if (slider.maxValue == maxValue)
            {
                return;
            }

            slider.maxValue = maxValue;
            slider.value = maxValue;
            fill.color = gradient.Evaluate(slider.normalizedValue);
        }

        public void SetValue(int value)
        {
            slider.value = value;
            fill.color = gradient.Evaluate(slider.normalizedValue);
        }

        public void SetValue(float value)
        {
            slider.value = value;
            fill.color = gradient.Evaluate(slider.normalizedValue);
        }
    }
}
