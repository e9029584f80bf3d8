/*
 * Forwards a Slider's value changes as floats to the _onChange event of the base value control;
 * the slider is looked up on the same GameObject in Start, and nothing is hooked if none is
 * present.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.Cheating
{
    public class CCSliderValueCtrl : CCValueCtrl
    {
        private Slider slider;
        
        void Start()
        {
            if (null == slider)
                slider = GetComponent<Slider>();            

            if (null != slider)
            {
                slider.onValueChanged.AddListener(OnValueChange);
            }
        }

        private void OnValueChange(float value)
        {
            _onChange.Invoke(value);
        }

        public override T Get<T>()
        {
            return default(T);
        }

        public override void Set<T>(T newValue)
        {
            
        }
    }
}
