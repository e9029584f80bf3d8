/*
 * On submit, reads the value control as a string and passes it to _onSubmit.
 */
using UnityEngine;

namespace DORLABEX.Cheating.UI
{
    public class CCStepperViewController : CCUIViewBase
    {
        public override void OnSubmit()
        {
            _onSubmit.Invoke(valueCtrl.Get<string>());
        }
    }
}
