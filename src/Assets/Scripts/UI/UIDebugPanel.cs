/*
 * Debug panel that lets a tester change game state at runtime and see device and test values. It
 * can toggle ad fast-forward and an FPS counter, scale Time.timeScale, grant experience and chips,
 * force a win or loss settle, and pause or nudge the countdown timer. It also shows the device id,
 * the channel and A/B test values. ViewDidLoad caches the UserController singleton, fills the
 * read-only labels and wires every button plus two controller events; RemoveEvent undoes that
 * wiring when the view closes. The toggles keep their own flags and build their labels from them,
 * so a label matches the real state only while nothing else changes that state.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DORLABEX.Advertisement;
using DORLABEX.Config;
using DORLABEX.EventDispacher;
using DORLABEX.Math;
using DORLABEX.MelravanAdapter;
using DORLABEX.UI;
using DORLABEX.Util;
using DORLABEX.View;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using JalriDor.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace ChefOfJalriDor.UI
{
    [DisallowMultipleComponent]
    public class UIDebugPanel : DORLABEX.View.ViewScriptBase
    {
        private const string TAG = "UIDebugPanel";
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refAdsButton;
        public DORLABEX.UI.UIButtonProxy refAdsButton { get { return _refAdsButton ; } }
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_AddTimeLeft;
        public DORLABEX.UI.UIButtonProxy refBtn_AddTimeLeft { get { return _refBtn_AddTimeLeft ; } }
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_AddTimeSpeed;
        public DORLABEX.UI.UIButtonProxy refBtn_AddTimeSpeed { get { return _refBtn_AddTimeSpeed ; } }
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_DebugOn;
        public DORLABEX.UI.UIButtonProxy refBtn_DebugOn { get { return _refBtn_DebugOn ; } }
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_GetGold;
        public DORLABEX.UI.UIButtonProxy refBtn_GetGold { get { return _refBtn_GetGold ; } }
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_InfoButton;
        public DORLABEX.UI.UIButtonProxy refBtn_InfoButton { get { return _refBtn_InfoButton ; } }
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_Lose;
        public DORLABEX.UI.UIButtonProxy refBtn_Lose { get { return _refBtn_Lose ; } }
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_SubTimeSpeed;
        public DORLABEX.UI.UIButtonProxy refBtn_SubTimeSpeed { get { return _refBtn_SubTimeSpeed ; } }
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_TimePause;
        public DORLABEX.UI.UIButtonProxy refBtn_TimePause { get { return _refBtn_TimePause ; } }
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_UpgradeLevel;
        public DORLABEX.UI.UIButtonProxy refBtn_UpgradeLevel { get { return _refBtn_UpgradeLevel ; } }
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_Win;
        public DORLABEX.UI.UIButtonProxy refBtn_Win { get { return _refBtn_Win ; } }
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtnClose;
        public DORLABEX.UI.UIButtonProxy refBtnClose { get { return _refBtnClose ; } }
        [SerializeField] protected RectTransform _refContainer;
        public RectTransform refContainer { get { return _refContainer ; } }
        [SerializeField] protected TextMeshProUGUI _refTxt_abTestKey;
        public TextMeshProUGUI refTxt_abTestKey { get { return _refTxt_abTestKey ; } }
        [SerializeField] protected TextMeshProUGUI _refTxt_adsState;
        public TextMeshProUGUI refTxt_adsState { get { return _refTxt_adsState ; } }
        [SerializeField] protected TextMeshProUGUI _refTxt_channelId;
        public TextMeshProUGUI refTxt_channelId { get { return _refTxt_channelId ; } }
        [SerializeField] protected TextMeshProUGUI _refTxt_did;
        public TextMeshProUGUI refTxt_did { get { return _refTxt_did ; } }
        [SerializeField] protected TextMeshProUGUI _refTxt_fpsState;
        public TextMeshProUGUI refTxt_fpsState { get { return _refTxt_fpsState ; } }
        [SerializeField] protected TextMeshProUGUI _refTxt_GameSpeed;
        public TextMeshProUGUI refTxt_GameSpeed { get { return _refTxt_GameSpeed ; } }
        [SerializeField] protected TextMeshProUGUI _refTxt_GoldCount;
        public TextMeshProUGUI refTxt_GoldCount { get { return _refTxt_GoldCount ; } }
        [SerializeField] protected TextMeshProUGUI _refTxt_isABTestEnabled;
        public TextMeshProUGUI refTxt_isABTestEnabled { get { return _refTxt_isABTestEnabled ; } }
        [SerializeField] protected TextMeshProUGUI _refTxt_PlayerLevel;
        public TextMeshProUGUI refTxt_PlayerLevel { get { return _refTxt_PlayerLevel ; } }
        [SerializeField] protected TextMeshProUGUI _refTxt_TimeLeft;
        public TextMeshProUGUI refTxt_TimeLeft { get { return _refTxt_TimeLeft ; } }
        [SerializeField] protected TextMeshProUGUI _refTxt_TimeState;
        public TextMeshProUGUI refTxt_TimeState { get { return _refTxt_TimeState ; } }



        /// <summary>
        /// Set in ViewDidLoad and used by AddEvent, RemoveEvent and the level and gold handlers, so
        /// ViewDidLoad must run before any of them.
        /// </summary>
        private JalriDor.Controllers.UserController userController;
        /// <summary>
        /// Looked up on the first FPS toggle and reused on later clicks.
        /// </summary>
        private OmniSARTechnologies.LiteFPSCounter.LiteFPSCounter _fpsCounter;
        public override void ViewDidLoad()
        {
            // The lookup must come first because RefreshPlayerInfo and AddEvent both read
            // userController.
            userController = MBSingleton<UserController>.Instance;
            RefreshPlayerInfo(userController.info);
            RefreshDeviceInfo();
            RefreshABTestInfo();
            // Subscriptions are added once here at load and removed in ViewWillClose.
            AddEvent();
            // Called without includeInactive, so only proxies on active objects under this panel
            // get the flag.
            var buttonProxies = this.GetComponentsInChildren<UIButtonProxy>();
            foreach (var buttonProxy in buttonProxies)
            {
                buttonProxy.alwaysActivate = true;
            }
        }

        public override void ViewDidOpen()
        {
            base.ViewDidOpen();
            // Hides the base view's overlay and the container on every open, so the panel starts
            // collapsed until the debug-on button expands it.
            ChangeDebugState(false);
        }

        public override void ViewWillClose()
        {
            RemoveEvent();
        }


        /// <summary>
        /// Each listener added here has a matching removal in RemoveEvent. A new button must be
        /// added to both, or its listener stays attached after close.
        /// </summary>
        private void AddEvent()
        {
            refAdsButton.button.onClick.AddListener(OnAdsBtnClick);
            refBtn_InfoButton.button.onClick.AddListener(OnFpsBtnClick);
            refBtnClose.button.onClick.AddListener(OnBtnCloseClick);
            refBtn_DebugOn.button.onClick.AddListener(OnBtnDebugClick);
            refBtn_UpgradeLevel.button.onClick.AddListener(OnUpgradeBtnClick);
            refBtn_GetGold.button.onClick.AddListener(OnGetGoldCoinBtnClick);
            refBtn_AddTimeSpeed.button.onClick.AddListener(AddTimeSpeed);
            refBtn_SubTimeSpeed.button.onClick.AddListener(SubTimeSpeed);
            refBtn_Win.button.onClick.AddListener(OnWinBtnClick);
            refBtn_Lose.button.onClick.AddListener(OnLoseBtnClick);
            refBtn_TimePause.button.onClick.AddListener(OnClockBtnClick);
            refBtn_AddTimeLeft.button.onClick.AddListener(OnAddTimeReward);
            
            // Keeps the level and chip labels current whenever user info changes, and the
            // time-left label whenever GameController raises onGameCD.
            userController.onUserInfoUpdate.Add(RefreshPlayerInfo);
            GameController.Instance.onGameCD.Add(RefreshTimeLeft);
        }

        private void RemoveEvent()
        {
            refAdsButton.button.onClick.RemoveListener(OnAdsBtnClick);
            refBtn_InfoButton.button.onClick.RemoveListener(OnFpsBtnClick);
            refBtnClose.button.onClick.RemoveListener(OnBtnCloseClick);
            refBtn_DebugOn.button.onClick.RemoveListener(OnBtnDebugClick);
            refBtn_UpgradeLevel.button.onClick.RemoveListener(OnUpgradeBtnClick);
            refBtn_GetGold.button.onClick.RemoveListener(OnGetGoldCoinBtnClick);
            refBtn_AddTimeSpeed.button.onClick.RemoveListener(AddTimeSpeed);
            refBtn_SubTimeSpeed.button.onClick.RemoveListener(SubTimeSpeed);
            refBtn_Win.button.onClick.RemoveListener(OnWinBtnClick);
            refBtn_Lose.button.onClick.RemoveListener(OnLoseBtnClick);
            refBtn_TimePause.button.onClick.RemoveListener(OnClockBtnClick);
            refBtn_AddTimeLeft.button.onClick.RemoveListener(OnAddTimeReward);
            userController.onUserInfoUpdate.Remove(RefreshPlayerInfo);
            GameController.Instance.onGameCD.Remove(RefreshTimeLeft);
        }

        /// <summary>
        /// All three flags start false, so the first click on each toggle turns its feature on,
        /// pauses the timer or shows the counter.
        /// </summary>
        bool adState = false;
        bool fpsState = false;
        bool pauseState;
        void OnAdsBtnClick()
        {
            adState = !adState;
            // Sends the flag to the ad service; the label below is built from the same flag, not
            // read back from the service.
            AdService.current.FastForward = adState;
            refTxt_adsState.text = adState?"开":"关";
        }

        void OnFpsBtnClick()
        {
            if (_fpsCounter == null)
            {
                // Passing true makes the search include inactive objects. This matters because
                // this handler switches the counter off with SetActive(false).
                _fpsCounter = FindObjectOfType<OmniSARTechnologies.LiteFPSCounter.LiteFPSCounter>(true);
            }
            fpsState = !fpsState;
            _fpsCounter.gameObject.SetActive(fpsState);
            refTxt_fpsState.text = fpsState?"开":"关";
        }

        void OnBtnCloseClick()
        {
            ChangeDebugState(false);
        }

        void OnBtnDebugClick()
        {
            ChangeDebugState(true);
        }

        void ChangeDebugState(bool show)
        {
            overlay.gameObject.SetActive(show);
            refContainer.gameObject.SetActive(show);
        }

        void OnUpgradeBtnClick()
        {
            // Passes levelInfo.experience to AddExp as the amount of experience to add.
            userController.AddExp(userController.levelInfo.experience);
        }

        void OnGetGoldCoinBtnClick()
        {
            // Grants a fixed 100000 chips, converted to HugeNum.
            userController.AddChip((HugeNum)100000);
        }

        void AddTimeSpeed()
        {
            // Time.timeScale is global, so this speeds up every scaled-time system, not just this
            // panel. Each click adds 0.2, for example 1.0 to 1.2.
            Time.timeScale += 0.2f;
            RefreshTimeUI();
        }

        void SubTimeSpeed()
        {
            // Subtracts only while the scale is at least 0.3, so it never reaches zero. From 1.0
            // it steps to about 0.8, 0.6, 0.4 and 0.2, then stops because 0.2 is below 0.3. The
            // label refreshes only when the scale changes.
            if (Time.timeScale >= 0.3f)
            {
                Time.timeScale -= 0.2f;
                RefreshTimeUI();
            }
        }

        void RefreshTimeUI()
        {
            // Shows one decimal place, for example 1.2.
            refTxt_GameSpeed.text = Time.timeScale.ToString("0.0");
        }

        void RefreshPlayerInfo(TemplateUserInfo userInfo)
        {
            // Runs once at load and again on every onUserInfoUpdate.
            refTxt_PlayerLevel.text = (userInfo.restaurantLv).ToString();
            refTxt_GoldCount.text = (userInfo.chip).ToString();
        }

        void OnWinBtnClick()
        {
            // Emits QuickSettle with true for a win; what settling does is up to GameController's
            // listeners.
            JalriDor.Controllers.GameController.Instance.QuickSettle.Emit(true);
        }

        void OnLoseBtnClick()
        {
            // Same event as the win button, with false for a loss.
            JalriDor.Controllers.GameController.Instance.QuickSettle.Emit(false);
        }

        void OnClockBtnClick()
        {
            // Emits the new flag on SetCDTimerState, and the label is picked from the same flag.
            pauseState = !pauseState;
            GlobalEvent.SetCDTimerState.Emit(pauseState);
            refTxt_TimeState.text = pauseState?"暂停":"继续";
        }

        void OnAddTimeReward()
        {
            // Emits SetCDTimerCurrentTime with this panel's transform and the value 1. How the
            // pair is applied is up to the timer's listener.
            GlobalEvent.SetCDTimerCurrentTime.Emit(transform, 1);
        }

        void RefreshTimeLeft(float current, float max)
        {
            // Only current is shown, with one decimal; max is ignored.
            refTxt_TimeLeft.text = current.ToString("0.0");
        }

        void RefreshDeviceInfo()
        {
            refTxt_did.text = SystemInfo.deviceUniqueIdentifier;
            // Reads the channel from LayeredConfig under a fixed key.
            refTxt_channelId.text = LayeredConfig.Instance.Get("dl.ohy.channel");
        }

        void RefreshABTestInfo()
        {
            refTxt_abTestKey.text = MBSingleton<DataManager>.Instance.m_TableMgr.abcTestValue;
            // Shows the adapter's A/B-enabled flag as True or False text.
            refTxt_isABTestEnabled.text = MelravanSdkAdapter.IsAbTestEnabled().ToString();
        }
    }
}
