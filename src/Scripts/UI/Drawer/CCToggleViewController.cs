/*
 * On submit, reads the value control as a bool and passes it to _onSubmit.
 */
using UnityEngine;

namespace DORLABEX.Cheating.UI
{
    public class CCToggleViewController : CCUIViewBase
    {
        public override void OnSubmit()
        {
            _onSubmit.Invoke(valueCtrl.Get<bool>());
        }
    }
}
