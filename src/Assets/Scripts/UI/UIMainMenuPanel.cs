/*
 * Drives the main-menu HUD of the restaurant game: the level label and experience bar, the gold
 * count, a popup for collected gold, a new-recipe badge with a row of recipe icons, buff buttons
 * with countdown timers, time-scale buttons and a hidden debug entry. ViewDidLoad wires button
 * listeners and controller and global signals, hides templates and disables the reward buttons.
 * ViewWillOpen then fetches the UserController and refreshes the HUD, recipe icons and buff state,
 * and ViewWillClose or a scene load unhooks the listeners. Data arrives through signals such as
 * user-info updates, coin and experience pickups and buff refreshes, and each is handled by a
 * small method that updates one part of the HUD. Buff timers run as coroutines that poll their
 * buff once a second until it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DORLABEX.EventDispacher;
using DORLABEX.UI;
using DORLABEX.Util;
using DORLABEX.View;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Games;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using JalriDor.UIs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ChefOfJalriDor.UI
{
    /// <summary>
    /// Unity blocks adding a second instance of this component to the same GameObject.
    /// </summary>
    [DisallowMultipleComponent]
    public class UIMainMenuPanel : ViewScriptBase
    {
        const string TAG = "UIMainMenuPanel";
        /// <summary>
        /// Transforms of the level frame and gold button, published statically in ViewDidLoad;
        /// because of the null-conditional reads they stay null until then, or if the serialized
        /// reference is missing.
        /// </summary>
        public static Transform ExpRootTrans;
        public static Transform GoldRootTrans;
        /// <summary>
        /// Digits collected by the gold and level buttons, one per click; CheckPassword scans it
        /// for the unlock sequence and clears it after a match or once it reaches 20 characters.
        /// </summary>
        string PWD = ""; // 密码输入记录

        /// <summary>
        /// Signal that other code can raise to show the new-recipe badge; AddEvent subscribes
        /// ActiveNewTips to it and RemoveUIMainEvent unsubscribes it.
        /// </summary>
        static public LazySignal OnActiveNewTips;

        /// <summary>
        /// ProgressBar component found on refBar in Initialize; UpdateHUDInfo writes the experience
        /// ratio through it, so Initialize must run before any HUD update.
        /// </summary>
        private ProgressBar bar;

        #region RefObj

        #region 非免费
        
        //快进
        [SerializeField] protected UIButtonProxy _refAddTime;
        /// <summary>
        /// Together with _refAddTime above, these buttons raise or lower Time.timeScale in steps of
        /// 0.2, and _refTimeScale shows the current scale.
        /// </summary>
        [SerializeField] protected UIButtonProxy _refSubTime;
        
        [SerializeField] protected TextMeshProUGUI _refTimeScale;
        
        [SerializeField] protected UIButtonProxy _refBtn_HandBook = null;
        [SerializeField] protected UIButtonProxy _refBtn_MusicBuff = null;
        [SerializeField] protected UIButtonProxy _refBtn_CookBuff = null;
        [SerializeField] protected UIButtonProxy _refBtn_FisherBuff = null;
        [SerializeField] protected TextMeshProUGUI _refTp_Number = null;
        [SerializeField] protected UIButtonProxy _refBtn_ConfirmInput = null;
        [SerializeField] protected UIButtonProxy _refImg_Gold;
        [SerializeField] protected TextMeshProUGUI _refTp_GoldNumber;
        [SerializeField] protected UIButtonProxy _refLevelFrame;
        [SerializeField] protected TextMeshProUGUI _refTp_Level;
        [SerializeField] protected Slider _refBar;
        /// <summary>
        /// Debug password view: it stays hidden until the click sequence matches, and then the text
        /// in _refTxt_inputPwd is checked against the configured debug password.
        /// </summary>
        [SerializeField] protected RectTransform _refPasswardInputView;
        [SerializeField] protected Image _refInput_pwd;
        [SerializeField] protected TextMeshProUGUI _refTxt_inputPwd;
        [SerializeField] protected RectTransform _refSellFoodWindow;
        [SerializeField] protected RectTransform _refHandBookFX;
        [SerializeField] protected Image _refImg_NewIcon;
        /// <summary>
        /// _refFoodTemplate is parked under _refTemplate, which ObjectInit hides; _refItemContainer
        /// supplies the NewMenuIconItem that is cloned into _refNewMenuContainer for each extra
        /// recipe.
        /// </summary>
        [SerializeField] protected RectTransform _refFoodTemplate;
        [SerializeField] protected RectTransform _refTemplate;
        [SerializeField] protected RectTransform _refNewMenuContainer;
        [SerializeField] protected RectTransform _refItemContainer;
        /// <summary>
        /// Popup text such as +66k, shown over the gold counter by OnGetGoldShow.
        /// </summary>
        [SerializeField] protected TextMeshProUGUI _refTp_GoldGet;
        /// <summary>
        /// Target point that collected-experience effects fly to.
        /// </summary>
        [SerializeField] protected RectTransform _refExpBarEnd;
        #endregion

        #region Buff
        /// <summary>
        /// Reward buttons and their remaining-time labels; SetAdButton hides the buttons at load,
        /// and the Refresh…TimeLeft coroutines fill the labels in mm:ss.
        /// </summary>
        [SerializeField] protected UIButtonProxy _refBtn_ExpD;
        [SerializeField] protected TextMeshProUGUI _refTp_ExpDTimeLeft;
        [SerializeField] protected UIButtonProxy _refBtn_GoldD;
        [SerializeField] protected TextMeshProUGUI _refTp_GoldDTimeLeft;

        [SerializeField] protected TextMeshProUGUI _refTp_CookBuffTimer;
        [SerializeField] protected TextMeshProUGUI _refTp_FisherBuffTimer;
        [SerializeField] protected UIButtonProxy _refBtn_AdsBuff;
        [SerializeField] protected TextMeshProUGUI _refTp_CustomerBuffTimer;
        [SerializeField] protected UIButtonProxy _refBtn_OrderBuff;
        [SerializeField] protected TextMeshProUGUI _refTp_OrderTakeBuffTimer;
        [SerializeField] protected TextMeshProUGUI _refTp_SpeedBuffTimer;
        [SerializeField] protected UIButtonProxy _refBtn_NPCHardWorkBuff;
        [SerializeField] protected TextMeshProUGUI _refTp_NPCHardWorkBuffTimer;
        #endregion

        #endregion
        
        /// <summary>
        /// Read-only accessors over the serialized references; the panel's own methods read the
        /// references through these.
        /// </summary>
        public UIButtonProxy refAddTime => _refAddTime;
        public Slider refBar => _refBar;
        public UIButtonProxy refBtn_AdsBuff => _refBtn_AdsBuff;
        public UIButtonProxy refBtn_ConfirmInput => _refBtn_ConfirmInput;
        public UIButtonProxy refBtn_CookBuff => _refBtn_CookBuff;
        public UIButtonProxy refBtn_ExpD => _refBtn_ExpD;
        public UIButtonProxy refBtn_FisherBuff => _refBtn_FisherBuff;
        public UIButtonProxy refBtn_GoldD => _refBtn_GoldD;
        public UIButtonProxy refBtn_HandBook => _refBtn_HandBook;
        public UIButtonProxy refBtn_MusicBuff => _refBtn_MusicBuff;
        public UIButtonProxy refBtn_NPCHardWorkBuff => _refBtn_NPCHardWorkBuff;
        public UIButtonProxy refBtn_OrderBuff => _refBtn_OrderBuff;
        public RectTransform refExpBarEnd => _refExpBarEnd;
        public RectTransform refFoodTemplate => _refFoodTemplate;
        public RectTransform refHandBookFX => _refHandBookFX;
        public UIButtonProxy refImg_Gold => _refImg_Gold;
        public Image refImg_NewIcon => _refImg_NewIcon;
        public Image refInput_pwd => _refInput_pwd;
        public RectTransform refItemContainer => _refItemContainer;
        public UIButtonProxy refLevelFrame => _refLevelFrame;
        public RectTransform refNewMenuContainer => _refNewMenuContainer;
        public RectTransform refPasswardInputView => _refPasswardInputView;
        public RectTransform refSellFoodWindow => _refSellFoodWindow;
        public UIButtonProxy refSubTime => _refSubTime;
        public RectTransform refTemplate => _refTemplate;
        public TextMeshProUGUI refTimeScale => _refTimeScale;
        public TextMeshProUGUI refTp_CookBuffTimer => _refTp_CookBuffTimer;
        public TextMeshProUGUI refTp_CustomerBuffTimer => _refTp_CustomerBuffTimer;
        public TextMeshProUGUI refTp_ExpDTimeLeft => _refTp_ExpDTimeLeft;
        public TextMeshProUGUI refTp_FisherBuffTimer => _refTp_FisherBuffTimer;
        public TextMeshProUGUI refTp_GoldDTimeLeft => _refTp_GoldDTimeLeft;
        public TextMeshProUGUI refTp_GoldGet => _refTp_GoldGet;
        public TextMeshProUGUI refTp_GoldNumber => _refTp_GoldNumber;
        public TextMeshProUGUI refTp_Level => _refTp_Level;
        public TextMeshProUGUI refTp_NPCHardWorkBuffTimer => _refTp_NPCHardWorkBuffTimer;
        public TextMeshProUGUI refTp_Number => _refTp_Number;
        public TextMeshProUGUI refTp_OrderTakeBuffTimer => _refTp_OrderTakeBuffTimer;
        public TextMeshProUGUI refTp_SpeedBuffTimer => _refTp_SpeedBuffTimer;
        public TextMeshProUGUI refTxt_inputPwd => _refTxt_inputPwd;

        /// <summary>
        /// Runs once when the view loads. Order matters: ObjectInit hides _refTemplate before
        /// RefreshAllCurrentFoodInfo moves the food template under it. Listeners are added here,
        /// not in ViewWillOpen.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            ExpRootTrans = refLevelFrame?.transform;
            GoldRootTrans = refImg_Gold?.transform;
            
            AddEvent();
            ObjectInit();
            RefreshAllCurrentFoodInfo();
            SetAdButton();
        }

        /// <summary>
        /// Refreshes the HUD, the recipe icons and the buff state each time the panel opens.
        /// </summary>
        public override void ViewWillOpen()
        {
            base.ViewWillOpen();
            Initialize();
        }

        /// <summary>
        /// Unhooks the listeners added in AddEvent when the panel closes.
        /// </summary>
        public override void ViewWillClose()
        {
            base.ViewWillClose();
            RemoveUIMainEvent();
        }

        /// <summary>
        /// Hides a button three ways: a new CanvasGroup makes it transparent and non-interactive,
        /// the object is deactivated, and the particle systems that GetComponentsInChildren returns
        /// for it are destroyed.
        /// </summary>
        private void DisableAdButton(GameObject go)
        {
            var canvasGroup = go.AddComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            canvasGroup.blocksRaycasts = false;
            canvasGroup.interactable = false;
            go.SetActive(false);

            foreach (var ps in go.GetComponentsInChildren<ParticleSystem>())
            {
                if (ps != null)
                {
                    Destroy(ps.gameObject);
                }
            }
        }

        /// <summary>
        /// Applies DisableAdButton to all five reward buttons: double experience, double gold and
        /// the three buff buttons.
        /// </summary>
        private void SetAdButton()
        {
            DisableAdButton(refBtn_ExpD.gameObject);
            DisableAdButton(refBtn_GoldD.gameObject);
            DisableAdButton(refBtn_AdsBuff.gameObject);
            DisableAdButton(refBtn_OrderBuff.gameObject);
            DisableAdButton(refBtn_NPCHardWorkBuff.gameObject);
        }
        
        #region 事件

        /// <summary>
        /// Subscribes button clicks and signals. Each entry here has a matching Remove in
        /// RemoveUIMainEvent, so a new subscription needs its removal added there too.
        /// </summary>
        private void AddEvent()
        {
            // 金币
            refImg_Gold.button.onClick.AddListener(OnGoldBtnClick);
            // 升级
            refLevelFrame.button.onClick.AddListener(OnLevelBtnClick);
            refAddTime.button.onClick.AddListener(OnAddTimeBtnClick);
            refSubTime.button.onClick.AddListener(OnSubTimeBtnClick);
            refBtn_ConfirmInput.button.onClick.AddListener(OnConfirmPwdBtnClick);
            //图鉴
            refBtn_HandBook.button.onClick.AddListener(OnHandBookBtnClick);
            OnActiveNewTips.Add(ActiveNewTips);

            refBtn_ExpD.button.onClick.AddListener(OnDoubleExpBtnClick);
            refBtn_GoldD.button.onClick.AddListener(OnDoubleGoldBtnClick);
            refBtn_AdsBuff.button.onClick.AddListener(OnAdsBuffBtnClick);
            refBtn_OrderBuff.button.onClick.AddListener(OnOrderBuffBtnClick);
            refBtn_NPCHardWorkBuff.button.onClick.AddListener(OnNPCHardWorkBuffBtnClick);
            
            //UIEvent
            UserController.Instance.onUserInfoUpdate.Add(OnUserInfoUpdate);
            UserController.Instance.onGameRefreshNewMenuInfoOrderList.Add(OnCheckHaveNewMenu);
            // The panel unhooks itself when a scene loads; RemoveUIMainEvent takes an optional
            // scene name so it matches this signal's handler shape.
            GameController.Instance.OnSceneLoad.Add(RemoveUIMainEvent);

            GameController.Instance.onCollectCoin.Add(OnCollectCoin);
            GameController.Instance.onCollectExp.Add(OnCollectExp);
            GlobalEvent.RefreshGoldGetLabel.Add(OnGetGoldShow); //抖动金币n秒金币显示 +66k   
            // Each buff refresh signal starts a new timer coroutine for that buff.
            GlobalEvent.OnRefreshDoubleGoldTimeLeft.Add(OnActiveDoubleGold);
            GlobalEvent.OnRefreshDoubleExpTimeLeft.Add(OnActiveDoubleExp);
            GlobalEvent.OnRefreshChefBuffTimeLeft.Add(OnActiveChefBuff);
            GlobalEvent.OnRefreshCustomerBuffTimeLeft.Add(OnActiveCustomerBuff);
            GlobalEvent.OnRefreshOrderTakeBuffTimeLeft.Add(OnActiveOrderTakeBuff);
        }
        
        /// <summary>
        /// Mirror of AddEvent. The sceneName argument is not read; it only lets the method serve as
        /// the OnSceneLoad handler.
        /// </summary>
        private void RemoveUIMainEvent(string sceneName = null)
        {
            refImg_Gold.button.onClick.RemoveListener(OnGoldBtnClick);
            refLevelFrame.button.onClick.RemoveListener(OnLevelBtnClick);
            refAddTime.button.onClick.RemoveListener(OnAddTimeBtnClick);
            refSubTime.button.onClick.RemoveListener(OnSubTimeBtnClick);
            refBtn_ConfirmInput.button.onClick.RemoveListener(OnConfirmPwdBtnClick);
            refBtn_HandBook.button.onClick.RemoveListener(OnHandBookBtnClick);
            OnActiveNewTips.Remove(ActiveNewTips);

            refBtn_ExpD.button.onClick.RemoveListener(OnDoubleExpBtnClick);
            refBtn_GoldD.button.onClick.RemoveListener(OnDoubleGoldBtnClick);
            refBtn_AdsBuff.button.onClick.RemoveListener(OnAdsBuffBtnClick);
            refBtn_OrderBuff.button.onClick.RemoveListener(OnOrderBuffBtnClick);
            refBtn_NPCHardWorkBuff.button.onClick.RemoveListener(OnNPCHardWorkBuffBtnClick);
            
            //UIEvent
            UserController.Instance.onUserInfoUpdate.Remove(OnUserInfoUpdate);
            UserController.Instance.onGameRefreshNewMenuInfoOrderList.Remove(OnCheckHaveNewMenu);
            GameController.Instance.OnSceneLoad.Remove(RemoveUIMainEvent);

            GameController.Instance.onCollectCoin.Remove(OnCollectCoin);
            GameController.Instance.onCollectExp.Remove(OnCollectExp);
            GlobalEvent.RefreshGoldGetLabel.Remove(OnGetGoldShow); //抖动金币n秒金币显示 +66k   
            GlobalEvent.OnRefreshDoubleGoldTimeLeft.Remove(OnActiveDoubleGold);
            GlobalEvent.OnRefreshDoubleExpTimeLeft.Remove(OnActiveDoubleExp);
            GlobalEvent.OnRefreshChefBuffTimeLeft.Remove(OnActiveChefBuff);
            GlobalEvent.OnRefreshCustomerBuffTimeLeft.Remove(OnActiveCustomerBuff);
            GlobalEvent.OnRefreshOrderTakeBuffTimeLeft.Remove(OnActiveOrderTakeBuff);
        }
        
        #endregion
        /// <summary>
        /// Hides the transient widgets and writes the zero DateTime, in the same mm:ss format the
        /// coroutines use, into every timer label, so each shows a zero time until its coroutine
        /// writes a value.
        /// </summary>
        private void ObjectInit()
        {
            refTp_GoldGet.gameObject.SetActive(false);
            refTemplate.gameObject.SetActive(false);
            refImg_NewIcon.gameObject.SetActive(false);
            refHandBookFX.gameObject.SetActive(false);
            refBtn_AdsBuff.gameObject.SetActive(false);
            refBtn_OrderBuff.gameObject.SetActive(false);
            refBtn_NPCHardWorkBuff.gameObject.SetActive(false);
            refTp_GoldDTimeLeft.text = default(DateTime).ToFormatTimeString(TimerType.t_mm_ss);
            refTp_ExpDTimeLeft.text = default(DateTime).ToFormatTimeString(TimerType.t_mm_ss);
            refTp_CookBuffTimer.text = default(DateTime).ToFormatTimeString(TimerType.t_mm_ss);
            refTp_FisherBuffTimer.text = default(DateTime).ToFormatTimeString(TimerType.t_mm_ss);
            refTp_SpeedBuffTimer.text = default(DateTime).ToFormatTimeString(TimerType.t_mm_ss);
            refTp_CustomerBuffTimer.text = default(DateTime).ToFormatTimeString(TimerType.t_mm_ss);
            refTp_OrderTakeBuffTimer.text = default(DateTime).ToFormatTimeString(TimerType.t_mm_ss);
            refTp_NPCHardWorkBuffTimer.text = default(DateTime).ToFormatTimeString(TimerType.t_mm_ss);
        }
        
        /// <summary>
        /// Must run before anything that reads userController or bar, because UpdateHUDInfo, the
        /// recipe checks and CheckBuffCanActive all dereference them.
        /// </summary>
        public void Initialize()
        {
            bar = refBar.GetComponent<ProgressBar>();
            GameController.Instance.onRefreshChefIncome.Emit();
            userController = MBSingleton<UserController>.Instance;
            UpdateHUDInfo();

            // The same owned-cookbook list drives both the badge and the icon row; an empty list
            // hides the badge and stops the shaking.
            var menus = userController.GetCookbooksByStatus(CookbookStatus.AlreadyOwned);
            CheckHaveNewByInit(menus);
            onRefreshNewMenuOrderList(menus);
            CheckBuffCanActive();
            CheckAlreadyBuff();
        }

        //确认输入的秘密
        private void OnConfirmPwdBtnClick()
        {
            // Contains is used, so the typed text passes if it includes the configured debug
            // password anywhere. On success the input view closes and the debug panel opens on the
            // Debug UI layer; otherwise the typed text is replaced by an error message.
            var passward = MBSingleton<DataManager>.Instance.m_GameSetting.m_DebugPwd;
            if (refTxt_inputPwd.text.Contains(passward))
            {
                refPasswardInputView.gameObject.SetActive(false);
                GameDirector.Instance.OpenPanel<UIDebugPanel>(null, false, UILevelSettle.UILevel.Debug);
            }
            else
            {
                refTxt_inputPwd.text = "密码错误!  请重新输入";
            }
        }

        /// <summary>
        /// Reveals buff buttons as the player unlocks them. The order buff appears once at least
        /// one SteamBoil cookbook can be sold, and the ads and NPC hard-work buttons appear from
        /// restaurant level 3. Each group plays an unlock effect only while its lock flag is false
        /// and then sets the flag, so later calls skip the effect and only show the button.
        /// </summary>
        private void CheckBuffCanActive()
        {
            int cookBookCount = userController.GetCanSaleCoobooksByType(CookbookType.SteamBoil).Count;
            var isActiveAutoTakeBuff = userController.GetTargetLockState("AutoTakeOrderBuff");
            var isActiveOtherBuff = userController.GetTargetLockState("OtherBuff");

            var mainMenuConf = MBSingleton<DataManager>.Instance.m_PanelConfig.m_UIMainMenuConf;
            
            if (cookBookCount > 0)
            {
                refBtn_OrderBuff.gameObject.SetActive(true);

                if (isActiveAutoTakeBuff == false)
                {
                    MonoPool.Allocate(mainMenuConf.FX_UnlockIcon, refBtn_OrderBuff.transform)
                                .Push(2);
                    userController.SetTargetLockState("AutoTakeOrderBuff", true);
                }
            }

            // For example, level 2 leaves both buttons as they were, and level 3 or higher
            // activates them.
            if (userController.info.restaurantLv >= 3)
            {
                refBtn_AdsBuff.gameObject.SetActive(true);
                refBtn_NPCHardWorkBuff.gameObject.SetActive(true);

                if (isActiveOtherBuff == false)
                {
                    var fx1 = MonoPool.Allocate(mainMenuConf.FX_UnlockIcon, refBtn_AdsBuff.transform);
                    var fx2 = MonoPool.Allocate(mainMenuConf.FX_UnlockIcon, refBtn_NPCHardWorkBuff.transform);
                    fx1.Push(2);
                    fx2.Push(2);
                    userController.SetTargetLockState("OtherBuff", true);
                }
            }
        }

        /// <summary>
        /// Starts a timer coroutine for each of the five buffs; a coroutine whose buff is absent or
        /// dead ends on its first check.
        /// </summary>
        private void CheckAlreadyBuff()
        {
            this.OnActiveDoubleGold();
            this.OnActiveDoubleExp();
            
            this.OnActiveChefBuff();
            this.OnActiveCustomerBuff();
            this.OnActiveOrderTakeBuff();
        }

        /// <summary>
        /// Moves the food template under _refTemplate, which ObjectInit has already hidden, so it
        /// stays out of view.
        /// </summary>
        private void RefreshAllCurrentFoodInfo()
        {
            refFoodTemplate.transform.SetParent(refTemplate);
        }

        /// <summary>
        /// Draws the level, the experience progress and the gold. The ratio exp / maxExp goes to
        /// the label as a one-decimal percentage (0.457 shows about 45.7%) and to the bar, whose
        /// maximum is set to 1. From level 50 the label reads Max and the bar is filled to the
        /// slider's maxValue, overriding the ratio.
        /// </summary>
        private void UpdateHUDInfo() //更新界面信息
        {
            int level = userController.info.restaurantLv;
            refTp_Level.text = "LV." + level;
            // If TryGetFloat fails, the label and bar keep their previous values.
            if ((userController.info.exp / userController.maxExp).TryGetFloat(out var exp))
            {
                refTp_Number.text = string.Format("{0:P1}", exp);
                bar.SetMaxValue(1);
                bar.SetValue(exp);
            }

            if (level >= 50)
            {
                refTp_Number.text = "Max";
                bar.SetValue(refBar.maxValue);
            }

            refTp_GoldNumber.text = userController.info.chip.ToString();
        }

        /// <summary>
        /// Opens the password view when the recorded clicks contain the unlock sequence, then
        /// clears the record. Without a match the record is cleared at 20 characters, so it cannot
        /// grow without bound and a new attempt starts fresh.
        /// </summary>
        private void CheckPassword()
        {
            if (PWD.Contains("121121"))
            {
                ExtentionFun.CLog("DebugModeOn！！！！！！");
                refPasswardInputView.gameObject.SetActive(true);
                PWD = string.Empty;
            }

            if (PWD.Length >= 20)
                PWD = string.Empty;
        }

        /// <summary>
        /// The gold click also feeds the hidden debug sequence by appending "2".
        /// </summary>
        private void OnGoldBtnClick()
        {
            PWD += "2";
            CheckPassword();
        }
        
        /// <summary>
        /// The level click feeds the same sequence by appending "1".
        /// </summary>
        private void OnLevelBtnClick()
        {
            PWD += "1";
            CheckPassword();
        }

        /// <summary>
        /// Each press adds 0.2, with no upper limit.
        /// </summary>
        private void OnAddTimeBtnClick()
        {
            Time.timeScale += 0.2f;
            RefreshTimeUI();
        }

        /// <summary>
        /// The step is skipped once the scale is below 0.3, so starting from 1.0 the presses give
        /// 0.8, 0.6, 0.4, 0.2 and then stop; the scale never reaches zero.
        /// </summary>
        private void OnSubTimeBtnClick()
        {
            if (Time.timeScale < 0.3f)
            {
                return;
            }

            Time.timeScale -= 0.2f;
            
            RefreshTimeUI();
        }
        
        /// <summary>
        /// Shows the scale with one decimal, for example 1.2 after one press from 1.0.
        /// </summary>
        private void RefreshTimeUI()
        {
            refTimeScale.text = "时间比例" + Time.timeScale.ToString("0.0");
        }

        /// <summary>
        /// Pending one-second delay before the gold popup fades; it is kept so a newer popup can
        /// cancel it.
        /// </summary>
        Tween delayCall;
        /// <summary>
        /// Shows "+label" at full opacity, waits one second, fades out over 0.3 s and hides.
        /// Killing the pending delay and any running fade first lets a rapid second call restart
        /// the sequence instead of being hidden by the earlier fade.
        /// </summary>
        private void OnGetGoldShow(string goldLabel = "66k") //控制动画显示
        {
            delayCall?.Kill();
            refTp_GoldGet.DOKill();
            refTp_GoldGet.gameObject.SetActive(false);
            refTp_GoldGet.text = "+" + goldLabel;
            refTp_GoldGet.alpha = 1f;
            refTp_GoldGet.gameObject.SetActive(true);
            delayCall = DOVirtual.DelayedCall(1, () =>
            {
                refTp_GoldGet.DOFade(0, 0.3f)
                    .onComplete = () => refTp_GoldGet.gameObject.SetActive(false);
            });
        }
        /// <summary>
        /// Set by ShakeNewIcon and cleared when the recipe list is empty; while it is true,
        /// ActiveNewTips only refreshes the icon list.
        /// </summary>
        bool isShakeing;

        /// <summary>
        /// 初始化的时候 检查是否有新的食谱！
        /// </summary>
        void CheckHaveNewByInit(List<MenuInfo> menuInfos)
        {
            // A non-empty owned list shows the badge; an empty one cancels the repeating invokes
            // on this component and hides the badge and its effect.
            if (menuInfos.Count > 0)
            {
                ActiveNewTips();
            }
            else
            {
                isShakeing = false;
                CancelInvoke();
                refImg_NewIcon.gameObject.SetActive(false);
                refHandBookFX.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 有新菜单会触发
        /// </summary>
        void OnCheckHaveNewMenu(List<MenuInfo> menuInfos)
        {
            // Opens the level-up panel for the last entry of the list, then re-checks buff
            // unlocks, since a new recipe may meet the SteamBoil condition. An empty list resets
            // the badge as in CheckHaveNewByInit.
            if (menuInfos.Count > 0)
            {
                GameDirector.Instance.OpenPanel<UIRestaurantLevelUpPanel>(null, false, UILevelSettle.UILevel.Forward)
                    .Init(menuInfos[menuInfos.Count - 1]);
                CheckBuffCanActive();
            }
            else
            {
                isShakeing = false;
                CancelInvoke();
                refImg_NewIcon.gameObject.SetActive(false);
                refHandBookFX.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Rebuilds the icon row on every call, but starts the pop-in and shaking only when not
        /// already shaking. The badge and effect scale from 0 to 1 over 0.3 s, and when the icon's
        /// tween completes, ShakeNewIcon repeats every 1.5 s starting at once.
        /// </summary>
        private void ActiveNewTips()
        {
            this.onRefreshNewMenuOrderList(this.userController.GetCookbooksByStatus(CookbookStatus.AlreadyOwned));
                
            if (isShakeing)
                return;


            refImg_NewIcon.gameObject.SetActive(true);
            refHandBookFX.gameObject.SetActive(true);

            refHandBookFX.transform.DOScale(1, 0.3f).From(0).SetEase(Ease.OutBack);
            refImg_NewIcon.transform.DOScale(1, 0.3f).From(0).SetEase(Ease.OutBack).onComplete = () =>
            {
                InvokeRepeating(nameof(ShakeNewIcon), 0, 1.5f);
            };
        }

        /// <summary>
        /// Punches the icon's scale by 0.3 over 0.4 s and then sets it back to exactly 1.
        /// </summary>
        private void ShakeNewIcon()
        {
            isShakeing = true;

            refImg_NewIcon.transform
                .DOPunchScale(Vector3.one * 0.3f, 0.4f)
                .onComplete = () => { refImg_NewIcon.transform.localScale = Vector3.one; };
        }

        /// <summary>
        /// Cached from MBSingleton in Initialize; it is null before the first open.
        /// </summary>
        private UserController userController;
        //更新新菜单列表 不区分解锁的是什么 只是更新列表显示 只有在首次添加的情况下更新
        public void onRefreshNewMenuOrderList(List<MenuInfo> menuInfos)
        {
            // Reuses icon items under the container: all children are hidden, the first N are
            // reused (a NewMenuIconItem is added if missing), and more are cloned from the item
            // container. For example, 3 children and 5 menus reuse 3 and clone 2, while 5 children
            // and 2 menus re-initialise the first 2 and leave 3 hidden.
            Transform container = refNewMenuContainer.transform;
            NewMenuIconItem iconTemplate;
            // The component is added to refItemContainer on demand, so Instantiate always has a
            // NewMenuIconItem to clone.
            if (!refItemContainer.TryGetComponent<NewMenuIconItem>(out iconTemplate))
            {
                iconTemplate = refItemContainer.gameObject.AddComponent<NewMenuIconItem>();
            }
            NewMenuIconItem iconItem;

            for (int i = 0; i < container.childCount; i++)
            {
                container.GetChild(i).gameObject.SetActive(false);
            }

            //根据新菜单刷新图标数量
            for (int i = 0; i < menuInfos.Count; i++)
            {
                if (i < container.childCount)
                {
                    if(container.GetChild(i).TryGetComponent<NewMenuIconItem>(out iconItem))
                    {}
                    else
                    {
                        iconItem=container.GetChild(i).gameObject.AddComponent<NewMenuIconItem>();
                    }
                }
                else
                {
                    iconItem = GameObject.Instantiate(iconTemplate, container);
                }

                iconItem.Initialize(menuInfos[i]);
            }
        }

        //更新UI使用的信息
        private void OnUserInfoUpdate(TemplateUserInfo info)
        {
            // Any user-info change redraws the whole HUD; the info argument is not read.
            UpdateHUDInfo();
        }

        //处理动画金币飞入
        private void OnCollectCoin(GolddenCoin coin)
        {
            // Sends the coin effect toward the gold button's world position; experience pickups
            // below go to the bar's end point instead.
            coin.FlyToUI(refImg_Gold.transform.position);
        }

        private void OnCollectExp(EffectExp exp)
        {
            exp.FlyToUI(refExpBarEnd.transform.position);
        }

        /// <summary>
        /// 图鉴野面
        /// </summary>
        private void OnHandBookBtnClick()
        {
            // Each click handler from here down opens its panel on the Common UI layer, passing
            // the same null and false arguments.
            MBSingleton<GameDirector>.Instance.OpenPanel<UIFoodHandBookPanel>(null, false, UILevelSettle.UILevel.Common);
        }

        /// <summary>
        /// 双倍奖励
        /// </summary>
        private void OnDoubleGoldBtnClick()
        {
            MBSingleton<GameDirector>.Instance.OpenPanel<UIDoubleGoldPanel>(null, false, UILevelSettle.UILevel.Common);
        }

        /// <summary>
        /// 双倍奖励
        /// </summary>
        private void OnDoubleExpBtnClick()
        {
            MBSingleton<GameDirector>.Instance.OpenPanel<UIDoubleEXPPanel>(null, false, UILevelSettle.UILevel.Common);
        }

        /// <summary>
        /// 广告Buff
        /// </summary>
        private void OnAdsBuffBtnClick()
        {
            MBSingleton<GameDirector>.Instance.OpenPanel<UIRewardAdsBuffPanel>(null, false, UILevelSettle.UILevel.Common);
        }

        /// <summary>
        /// 下单Buff
        /// </summary>
        private void OnOrderBuffBtnClick()
        {
            MBSingleton<GameDirector>.Instance.OpenPanel<UIRewardOrderBuffPanel>(null, false, UILevelSettle.UILevel.Common);
        }

        /// <summary>
        /// NPC厨师
        /// </summary>
        private void OnNPCHardWorkBuffBtnClick()
        {
            MBSingleton<GameDirector>.Instance.OpenPanel<UIRewardCookBuffPanel>(null, false, UILevelSettle.UILevel.Common);
        }

        /// <summary>
        /// Every call starts a fresh coroutine for the double-gold label and stores its handle.
        /// </summary>
        private void OnActiveDoubleGold()
        {
            _goldBuffRefresh = StartCoroutine(RefreshGoldBuffTimeLeft());
        }

        private void OnActiveDoubleExp()
        {
            _expBuffRefresh = StartCoroutine(RefreshExpBuffTimeLeft());
        }

        private void OnActiveChefBuff()
        {
            _chefBuffRefresh = StartCoroutine(RefreshChefBuffTimeLeft());
        }

        private void OnActiveCustomerBuff()
        {
            _customerBuffRefresh = StartCoroutine(RefreshCustomerBuffTimeLeft());
        }

        private void OnActiveOrderTakeBuff()
        {
            _orderTakeBuffRefresh = StartCoroutine(RefreshOrderTakeBuffTimeLeft());
        }

        /// <summary>
        /// Handles of the timer coroutines, one per buff.
        /// </summary>
        Coroutine _expBuffRefresh;
        Coroutine _goldBuffRefresh;
        Coroutine _chefBuffRefresh;
        Coroutine _customerBuffRefresh;
        Coroutine _orderTakeBuffRefresh;

        /// <summary>
        /// Polls the double-experience buff once a second. The remaining lifeTime in seconds is
        /// added to the zero DateTime and formatted as mm:ss, so 125 seconds shows as 02:05. The
        /// loop ends when the buff is missing or dead, and the label keeps its last value.
        /// </summary>
        private IEnumerator RefreshExpBuffTimeLeft()
        {
            BuffBase _buff = BuffCommand.GetTargetBuff(BuffType.DoubleExp);

            // A single WaitForSeconds is reused for every tick; it counts scaled time, so the
            // timer ticks faster in real time when the speed buttons raise Time.timeScale.
            var interval = new WaitForSeconds(1);
            while (_buff != null && !_buff.death)
            {
                DateTime dt = new DateTime();
                dt = dt.AddSeconds(_buff.lifeTime);
                refTp_ExpDTimeLeft.text = dt.ToFormatTimeString(TimerType.t_mm_ss);

                yield return interval;
            }
        }

        /// <summary>
        /// Same polling as the experience timer, for the double-gold buff.
        /// </summary>
        private IEnumerator RefreshGoldBuffTimeLeft()
        {
            BuffBase _buff = BuffCommand.GetTargetBuff(BuffType.DoubleGold);

            var interval = new WaitForSeconds(1.0f);
            while (_buff != null && !_buff.death)
            {
                DateTime dt = new DateTime();
                dt = dt.AddSeconds(_buff.lifeTime);
                refTp_GoldDTimeLeft.text = dt.ToFormatTimeString(TimerType.t_mm_ss);

                yield return interval;
            }
        }

        /// <summary>
        /// Like the other timers, but it also shows the button's particle effect, found even if
        /// inactive, while the buff lives and hides it when the loop ends. If the buff is missing
        /// at the start, the effect is turned on and then straight off.
        /// </summary>
        private IEnumerator RefreshChefBuffTimeLeft()
        {
            var fx = refBtn_NPCHardWorkBuff.GetComponentInChildren<ParticleSystem>(true).gameObject;
            fx.SetActive(true);

            BuffBase _buff = BuffCommand.GetTargetBuff(BuffType.ChefUp);

            var interval = new WaitForSeconds(1);
            while (_buff != null && !_buff.death)
            {
                DateTime dt = new DateTime();
                dt = dt.AddSeconds(_buff.lifeTime);
                refTp_NPCHardWorkBuffTimer.text = dt.ToFormatTimeString(TimerType.t_mm_ss);

                yield return interval;
            }

            fx.SetActive(false);
        }

        /// <summary>
        /// Customer buff timer on the ads buff button, with the same effect handling.
        /// </summary>
        private IEnumerator RefreshCustomerBuffTimeLeft()
        {
            var fx = refBtn_AdsBuff.GetComponentInChildren<ParticleSystem>(true).gameObject;
            fx.SetActive(true);
            
            BuffBase _buff = BuffCommand.GetTargetBuff(BuffType.CustomerUp);

            var interval = new WaitForSeconds(1);
            while (_buff != null && !_buff.death)
            {
                DateTime dt = new DateTime();
                dt = dt.AddSeconds(_buff.lifeTime);
                refTp_CustomerBuffTimer.text = dt.ToFormatTimeString(TimerType.t_mm_ss);

                yield return interval;
            }

            fx.SetActive(false);
        }

        /// <summary>
        /// Auto-take-order buff timer on the order buff button, with the same effect handling.
        /// </summary>
        private IEnumerator RefreshOrderTakeBuffTimeLeft()
        {
            var fx = refBtn_OrderBuff.GetComponentInChildren<ParticleSystem>(true).gameObject;
            fx.SetActive(true);

            BuffBase _buff = BuffCommand.GetTargetBuff(BuffType.AutoTakeOrder);

            var interval = new WaitForSeconds(1);
            while (_buff != null && !_buff.death)
            {
                DateTime dt = new DateTime();
                dt = dt.AddSeconds(_buff.lifeTime);
                refTp_OrderTakeBuffTimer.text = dt.ToFormatTimeString(TimerType.t_mm_ss);

                yield return interval;
            }

            fx.SetActive(false);
        }
    }
}
