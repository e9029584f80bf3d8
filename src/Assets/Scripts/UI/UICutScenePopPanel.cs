/*
 * Transition panel that runs a callback once it is shown. If the panel is already open, the
 * callback runs at once; otherwise it is stored and run from ViewDidOpen.
 */
using System;
using DORLABEX.View;

namespace ChefOfJalriDor.UI
{
    /// <summary>
    /// 转场界面：界面显示完成后执行加载
    /// </summary>
    public class UICutScenePopPanel : ViewScriptBase
    {
        private Action _onShown;

        public void Initialize(Action onShown)
        {
            if (viewState == State.Opened)
            {
                onShown?.Invoke();
            }
            else
            {
                _onShown = onShown;
            }
        }

        public override void ViewDidOpen()
        {
            base.ViewDidOpen();
            // The field is cleared before invoking, so a later ViewDidOpen does not run the same
            // callback again.
            var onShown = _onShown;
            _onShown = null;
            onShown?.Invoke();
        }
    }
}
