/*
 * On submit, reads the value control as a Vector3 and passes it to _onSubmit.
 */
using UnityEngine;

namespace DORLABEX.Cheating.UI
{
    public class CCVector3ViewController : CCUIViewBase
    {
        public override void OnSubmit()
        {
            _onSubmit.Invoke(valueCtrl.Get<Vector3>());
        }
    }
}
