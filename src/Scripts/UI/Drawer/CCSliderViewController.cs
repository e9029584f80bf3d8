/*
 * On submit, reads the value control as a float and passes it to _onSubmit.
 */
using UnityEngine;

namespace DORLABEX.Cheating.UI
{
    public class CCSliderViewController : CCUIViewBase
    {
        public override void OnSubmit()
        {
            _onSubmit.Invoke(valueCtrl.Get<float>());
        }
    }
}
