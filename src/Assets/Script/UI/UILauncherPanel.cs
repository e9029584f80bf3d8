namespace ChefOfJalriDor.UI
{
    using DL;
    using DORLABEX.View;
    using UnityEngine;
    using UnityEngine.UI;
    using JalriDor.DataTemplates;
    using JalriDor.UI;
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
