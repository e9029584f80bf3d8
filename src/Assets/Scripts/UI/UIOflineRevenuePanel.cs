/*
 * Has the same inspector-assigned buttons and labels as the offline reward panel but no behaviour:
 * every lifecycle override is empty, so it hooks no listeners and fills no text.
 */
using UnityEngine;
using UnityEngine.UI;
using DORLABEX.UI;
using TMPro;


namespace ChefOfJalriDor.UI
{
    //对应图片路径 -- >
    //离线收益面板
    //UIPanelParent/UIOfflineRevenuePanel
    [DisallowMultipleComponent]
    public class UIOflineRevenuePanel : DORLABEX.View.ViewScriptBase
    {
        private const string TAG = "UIOflineRevenuePanel";

        #region 引用并缓存下面的组件

        /// <summary>
        /// References are set in the inspector; each public property only exposes its field
        /// read-only.
        /// </summary>
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_DoubleTake;
        public DORLABEX.UI.UIButtonProxy refBtn_DoubleTake { get { return this._refBtn_DoubleTake; } }

        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_Take;
        public DORLABEX.UI.UIButtonProxy refBtn_Take { get { return this._refBtn_Take; } }

        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refButton_Close;
        public DORLABEX.UI.UIButtonProxy refButton_Close { get { return this._refButton_Close; } }

        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_GoldCount;
        public TMPro.TextMeshProUGUI refTp_GoldCount { get { return this._refTp_GoldCount; } }

        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_OfflineTime;
        public TMPro.TextMeshProUGUI refTp_OfflineTime { get { return this._refTp_OfflineTime; } }


        #endregion 

        #region ViewController 生命周期 --> ViewWillOpen
        /// <summary>
        /// These overrides do not call base, so any work ViewScriptBase does in these hooks is
        /// skipped for this panel.
        /// </summary>
        public override void ViewWillOpen()
        {
        }
        #endregion 

        #region ViewController 生命周期 --> ViewDidOpen
        public override void ViewDidOpen()
        {
        }
        #endregion 

        #region ViewController 生命周期 --> ViewWillClose
        public override void ViewWillClose()
        {
        }
        #endregion 

        #region ViewController 生命周期 --> ViewDidClose
        public override void ViewDidClose()
        {
        }
        #endregion 

    }
}
