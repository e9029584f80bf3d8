/*
 * Submits the string held by the view's value control to its submit listeners.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.Cheating.UI
{
    public class CCMultlineTextViewController : CCUIViewBase
    {
        public override void OnSubmit()
        {
            _onSubmit.Invoke(valueCtrl.Get<string>());
        }
    }
}
