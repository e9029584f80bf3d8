/*
 * Drives a color picker view. Awake finds a preview Image and, for each of R, G, B and A, a slider
 * and an input field by child path. Moving a slider rewrites that one channel of the Color held in
 * valueCtrl and refreshes the preview. SetColor pushes a whole color into the value control and
 * into every control, and OnSubmit hands the stored color to the submit listeners.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.Cheating.UI
{
    public class CCColorViewController : CCUIViewBase
    {
        private class ComponentControl
        {
            public Slider slider;
            public InputField inputField;
        }

        private Image preview;
        private ComponentControl[] controls;

        private void Awake()
        {
            preview = this.transform.Find("Header/=ColorPreview").GetComponent<Image>();
            controls = new ComponentControl[4];
            for (var i = 0; i < 4; i++)
            {
                // cc is declared inside the loop, so each slider's lambda captures its own channel
                // letter. The paths built from it look like "GValues/=GSlider". The controls
                // indices 0 to 3 match R, G, B and A, and SetColor relies on that order.
                var cc = "RGBA"[i];
                var component = new ComponentControl();
                component.slider = this.transform.Find($"{cc}Values/={cc}Slider").GetComponent<Slider>();
                component.inputField = this.transform.Find($"{cc}Values/={cc}Value").GetComponent<InputField>();
                component.slider.onValueChanged.AddListener(value =>
                {
                    OnColorComponentChange(cc, value);
                });
                controls[i] = component;
            }
        }

        /// <summary>
        /// The slider value becomes the channel unscaled: a G slider at 0.5 sets color.g to 0.5 and
        /// keeps the other three channels read from valueCtrl.
        /// </summary>
        private void OnColorComponentChange(char cc, float value)
        {
            var color = valueCtrl.Get<Color>();
            switch (cc)
            {
                case 'R': color.r = value; break;
                case 'G': color.g = value; break;
                case 'B': color.b = value; break;
                case 'A': color.a = value; break;
            }
            valueCtrl.Set(color);
            preview.color = color;
        }

        public void SetColor(Color newColor)
        {
            // The value control is set first because each slider assignment that changes the value
            // fires onValueChanged. That re-enters OnColorComponentChange, which then reads the
            // new color and writes back the same channel.
            valueCtrl.Set(newColor);
            controls[0].slider.value = newColor.r;
            controls[0].inputField.text = newColor.r.ToString();
            controls[1].slider.value = newColor.g;
            controls[1].inputField.text = newColor.g.ToString();
            controls[2].slider.value = newColor.b;
            controls[2].inputField.text = newColor.b.ToString();
            controls[3].slider.value = newColor.a;
            controls[3].inputField.text = newColor.a.ToString();
            preview.color = newColor;
        }

        void Start()
        {
        }

        public override void OnSubmit()
        {
            _onSubmit.Invoke(valueCtrl.Get<Color>());
        }
    }
}
