/*
 * Declares a launcher panel view that overrides all four open and close lifecycle hooks with empty
 * bodies and does not call the base versions; Initialize also does nothing.
 */
namespace ChefOfJalriDor.UI
{
    using DORLABEX.View;
    using UnityEngine;
    using UnityEngine.UI;
    using JalriDor.DataTemplates;
    using JalriDor.Controllers;

    [DisallowMultipleComponent]
    public class UILauncherPanel : ViewScriptBase
    {
        private const string TAG = "UILauncherPanel";

        public override void ViewWillOpen()
        {
        }

        public override void ViewDidOpen()
        {
        }

        public override void ViewWillClose()
        {
        }

        public override void ViewDidClose()
        {
        }

        public void Initialize()
        {
        }
    }
}
