/*
 * Shows the gold earned while the game was closed and pays it out. ViewDidLoad reads the offline
 * config from DataManager and fills the labels. It also marks the config as open and hooks the two
 * buttons and the rewarded-video close event. ViewWillClose clears the flag and unhooks the same
 * listeners. Each payout handler goes through GetReward, which adds chips through UserController
 * and starts a gold fly-icon effect. The doubled amount is worked out once in Init, so the ad
 * callback only chooses between two stored values.
 */
using DORLABEX.Util;

using UnityEngine;
using UnityEngine.UI;
using DORLABEX.UI;
using TMPro;
using System;

namespace ChefOfJalriDor.UI
{
    //对应图片路径 -- >
    //离线收益面板
    //UIPanelParent/UIOfflineRevenuePanel
    [DisallowMultipleComponent]
    public class UIOfflineRevenuePanel : DORLABEX.View.ViewScriptBase
    {
        private const string TAG = "UIOfflineRevenuePanel";

        /// <summary>
        /// Base reward, read once in Init; the take and close buttons pay this, and so does an ad
        /// that closes without a reward.
        /// </summary>
        private DORLABEX.Math.HugeNum _offlineGoldCount;
        private string _offlineTimeTotal;
        /// <summary>
        /// Twice the base reward, shown on the double button and paid only when the video reports a
        /// reward.
        /// </summary>
        private DORLABEX.Math.HugeNum _BeforeAdsCount;
        /// <summary>
        /// Shared config entry; its IsOpenView flag is true from ViewDidLoad until ViewWillClose.
        /// </summary>
        private PanelConfig.UIOfflineConf _panelConfig;

        #region 引用并缓存下面的组件

        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_DoubleTake;
        public DORLABEX.UI.UIButtonProxy refBtn_DoubleTake { get { return this._refBtn_DoubleTake; } }

        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_Take;
        public DORLABEX.UI.UIButtonProxy refBtn_Take { get { return this._refBtn_Take; } }

        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refButton_Close;
        public DORLABEX.UI.UIButtonProxy refButton_Close { get { return this._refButton_Close; } }

        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_DobleGoldReward;
        public TMPro.TextMeshProUGUI refTp_DobleGoldReward { get { return this._refTp_DobleGoldReward; } }

        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_GoldCount;
        public TMPro.TextMeshProUGUI refTp_GoldCount { get { return this._refTp_GoldCount; } }

        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_OfflineTime;
        public TMPro.TextMeshProUGUI refTp_OfflineTime { get { return this._refTp_OfflineTime; } }


        #endregion


        public override void ViewDidLoad()
        {
            // The config must be cached before Init, which reads the reward and the time label
            // from it.
            _panelConfig = MBSingleton<JalriDor.Managers.DataManager>.Instance.m_PanelConfig.m_UIOfflineConf;
            Init();

            _panelConfig.IsOpenView = true;
            AddEvent();
        }

        public override void ViewWillClose()
        {
            _panelConfig.IsOpenView = false;
            RemoveEvent();
        }

        #region add/remove Event


        private void AddEvent()
        {
            refButton_Close.button.onClick.AddListener(OnCloseBtnClick);
            refBtn_Take.button.onClick.AddListener(OnTakeBtnClick);
            // The double button is driven by a rewarded-video component on the same object rather
            // than by onClick; AdsCallBack runs when the video closes.
            refBtn_DoubleTake.GetComponent<DORLABEX.Advertisement.SimpleRewardVideoButton>().onRewardVideoClosed.Add(AdsCallBack);
        }

        private void RemoveEvent()
        {
            refButton_Close.button.onClick.RemoveListener(OnCloseBtnClick);
            refBtn_Take.button.onClick.RemoveListener(OnTakeBtnClick);
            // The same method references are removed, so listeners do not pile up if this panel
            // object is opened again.
            refBtn_DoubleTake.GetComponent<DORLABEX.Advertisement.SimpleRewardVideoButton>().onRewardVideoClosed.Remove(AdsCallBack);
        }


        #endregion


        #region 初始化

        private void Init()
        {
            _offlineGoldCount = _panelConfig.GetOfflineReward();
            // For example, a base of 150 gives 300 on the double label.
            _BeforeAdsCount = _offlineGoldCount * 2;
            _offlineTimeTotal = "离线收益时长：" + _panelConfig.OfflineTimeLabel;

            refTp_GoldCount.text = _offlineGoldCount.ToString();
            refTp_OfflineTime.text = _offlineTimeTotal;
            refTp_DobleGoldReward.text = _BeforeAdsCount.ToString();
        }
        #endregion 

        #region 按钮事件


        private void OnCloseBtnClick()
        {
            // Grants the base reward but does not call Close in this handler.
            GetReward(_offlineGoldCount);
        }

        private void OnTakeBtnClick()
        {
            GetReward(_offlineGoldCount);
            Close();
        }


        /// <summary>
        /// The amount added is exactly count; isDouble only adds a log line. The fly icon starts at
        /// this panel's position and heads to the main menu's gold root, with FlyIconInfo
        /// initialised with 15.
        /// </summary>
        private void GetReward(DORLABEX.Math.HugeNum count, bool isDouble = false)
        {
            JalriDor.Controllers.UserController _userController = MBSingleton<JalriDor.Controllers.UserController>.Instance;

            _userController.AddChip(count);

            if (isDouble)
                ExtentionFun.CLog("获得双倍奖励" + count.ToString()); 

            var info = new FloatingTipsFlyIcon.FlyIconInfo();
            info.Init(15);
            JalriDor.Controllers.GameController.Instance.onCreateFlyIconFT.Emit(UIMainMenuPanel.GoldRootTrans, transform.position, info);

        }

        private void AdsCallBack(bool haveReward, DORLABEX.Advertisement.ArgShowAd argShowAd, DORLABEX.Advertisement.ArgLoadAd argLoadAd)
        {
            ExtentionFun.CLog("广告播放结束" + haveReward);

            // Starts at the base amount, so a skipped or failed video still pays it; with
            // haveReward true and a base of 150, 300 is paid. isDouble is passed as true either
            // way, so it marks the ad path, not the amount.
            DORLABEX.Math.HugeNum result = _offlineGoldCount;

            if (haveReward)
                result = _BeforeAdsCount;

            GetReward(result,true);
            Close();
        }
        #endregion





    }
}
