/*
 * Drives a kitchen panel for one cookbook type: it shows the dish currently on sale, its price,
 * proficiency, stars and study cost, and the level, timing and upgrade cost of a chef and a
 * fisherman for that type. LoadPanelInfo is the entry point; it stores the type, fetches the
 * on-sale menu, then RefreshInfo fills the dish area and calls InitNpcView, which refreshes both
 * NPC blocks. Button clicks and subscribed global events (gold changes, income refresh, on-sale
 * menu change, new-menu badge) call back into the same refresh methods. These share the cached
 * _foodType, _currentMenuInfo and NPC info fields, so LoadPanelInfo must run before any handler
 * fires. Listeners are attached in ViewDidLoad and detached in ViewWillClose.
 */
using DG.Tweening;
using DORLABEX.UI;
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Games;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ChefOfJalriDor.UI
{
    /// <summary>
    /// A view script that owns the serialized UI references below and exposes them through the
    /// read-only properties at the end of the class; the methods read the properties, not the
    /// fields.
    /// </summary>
    [DisallowMultipleComponent]
    public class UIKitchenAreaPanel : DORLABEX.View.ViewScriptBase
    {
        //-----------------引用列表

        [SerializeField]
        protected DORLABEX.UI.UIButtonProxy _refBtn_ChefLevelUp;
        [SerializeField]
        protected DORLABEX.UI.UIButtonProxy _refBtn_FishingManLevelUp;
        [SerializeField]
        protected DORLABEX.UI.UIButtonProxy _refBtn_ReplaceOnSaleFood;
        [SerializeField]
        protected DORLABEX.UI.UIButtonProxy _refBtn_StudyCookBook;
        [SerializeField]
        protected UnityEngine.ParticleSystem _refChef_LevelUp;
        [SerializeField]
        protected UnityEngine.RectTransform _refChefRaw;
        [SerializeField]
        protected UnityEngine.RectTransform _refChefSkins;
        [SerializeField]
        protected UnityEngine.ParticleSystem _refFisherMan_LevelUp;
        [SerializeField]
        protected UnityEngine.RectTransform _refFisherSkins;
        [SerializeField]
        protected UnityEngine.RectTransform _refFishingManRaw;
        [SerializeField]
        protected UnityEngine.RectTransform _refGuideUpgradePoint;
        [SerializeField]
        protected UnityEngine.RectTransform _refImage_KitchenArea;
        [SerializeField]
        protected UnityEngine.UI.Image _refImg_FoodIcon;
        [SerializeField]
        protected UnityEngine.UI.Image _refImg_haveNew;
        [SerializeField]
        protected UnityEngine.RectTransform _refImg_ProgressFill;
        [SerializeField]
        protected UnityEngine.RectTransform _refStarLevelRoot;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_ChefGrade;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_ChefLevelUpCost;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_ChefMakeTime;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_ChefNextMakeTime;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_ChefPower;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_ChefPowerNumber;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_CookLevelUpCost;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_FishingManGrade;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_FishingManLevelUpCost;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_FishingManMakeTime;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_FishingManNextMakeTime;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_FishingManPower;
        /// <summary>
        /// Distinct from _refTp_FishingManPower above: RefreshFisherManView writes the fisherman's
        /// numeric ability into this one and the time evaluation text into the other.
        /// </summary>
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_FIshingManPower;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_FoodHard;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_FoodName;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_FoodPlace;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_FoodPrice;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_FoodProficiency;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_Income;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _refTp_NextFoodPrice;

        /* ----------------------------------
            源数据文件: UIKitchenAreaPanel.prefab
            recycleUtil version: 1.1.7
            recycleUtil 支持有限度的滑动列表类型数据替换，
            如果要替换列表类型可能会不正常，请慎重！             
        ---------------------------------- */

        private const string TAG = "UIKitchenAreaPanel";
        /// <summary>
        /// The menu shown in the dish area; replaced by LoadPanelInfo and by every RefreshInfo
        /// call, including those raised through GlobalEvent.SetOnSaleMenu.
        /// </summary>
        private MenuInfo _currentMenuInfo;
        /// <summary>
        /// Sellable menus cached by CheckMenuListState and handed unchanged to the replacement list
        /// panel.
        /// </summary>
        private List<MenuInfo> _targetMenuList;
        /// <summary>
        /// Shared by both NPC blocks, so after InitNpcView it holds the fisherman result, because
        /// RefreshFisherManView runs second.
        /// </summary>
        private bool isCanUpgrade;
        private ChefLevelInfo _currentChefInfo;
        private FisherManLevelInfo _currentFisherManInfo;
        private UserController _userCtrl;
        private ChefEvaluationTable evaluationTable;
        private Animator _chefAnimator;
        private Animator _fisherManAnimator;
        private PanelConfig _config;
        /// <summary>
        /// Cookbook type set by LoadPanelInfo; its integer value also picks which child is shown
        /// under the kitchen-area and skin roots.
        /// </summary>
        private CookbookType _foodType;
        /// <summary>
        /// Caches the evaluation table and panel config before AddEvent, since the handlers it
        /// registers read both.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            evaluationTable = MBSingleton<DataManager>.Instance.m_TableMgr.m_ChefEvaluationTable;
            _config = MBSingleton<DataManager>.Instance.m_PanelConfig;
            AddEvent();
        }

        /// <summary>
        /// Mirrors AddEvent so that the buttons and global events stop calling into this panel once
        /// it closes.
        /// </summary>
        public override void ViewWillClose()
        {
            RemoveOldCookEvent();
        }

        private void AddEvent()
        {
            refBtn_StudyCookBook.button.onClick.AddListener(OnStudyBtnClick);
            refBtn_ReplaceOnSaleFood.button.onClick.AddListener(OnReplaceOnSaleFoodBtnClick);
            refBtn_ChefLevelUp.button.onClick.AddListener(OnChefUpgradeBtnClick);
            refBtn_FishingManLevelUp.button.onClick.AddListener(OnFisherManUpgradeBtnClick);
            MBSingleton<UserController>.Instance.onUserInfoUpdate.Add(OnGoldCountChanged);
            GameController.Instance.onRefreshChefIncome.Add(this.RefreshIncome);
            GlobalEvent.SetOnSaleMenu.Add(RefreshInfo);
            GlobalEvent.SetTargetMenuHaveNewState.Add(OnSetMenuNewShowState);//设置厨师菜单新状态图标显示
        }

        /// <summary>
        /// Singleton accesses use ?. so that detaching still completes when the controllers are
        /// already gone, as can happen during scene teardown; the optional scene name parameter is
        /// not read.
        /// </summary>
        private void RemoveOldCookEvent(string sceneName = null)
        {
            refBtn_StudyCookBook.button.onClick.RemoveListener(OnStudyBtnClick);
            refBtn_ReplaceOnSaleFood.button.onClick.RemoveListener(OnReplaceOnSaleFoodBtnClick);
            GameController.Instance?.OnSceneLoad.Remove(RemoveOldCookEvent);
            refBtn_ChefLevelUp.button.onClick.RemoveListener(OnChefUpgradeBtnClick);
            refBtn_FishingManLevelUp.button.onClick.RemoveListener(OnFisherManUpgradeBtnClick);
            MBSingleton<UserController>.Instance?.onUserInfoUpdate.Remove(OnGoldCountChanged);
            GameController.Instance?.onRefreshChefIncome.Remove(this.RefreshIncome);
            GlobalEvent.SetOnSaleMenu.Remove(RefreshInfo);
            GlobalEvent.SetTargetMenuHaveNewState.Remove(OnSetMenuNewShowState);
        }

        /// <summary>
        /// 刷新菜单列表
        /// </summary>
        void CheckMenuListState()
        {
            // Asks the user controller for the menus of the current type that can be sold; the
            // replace button is shown only when this list has entries, and the badge appears when
            // at least one entry is flagged new.
            var menuList = MBSingleton<UserController>.Instance.GetCanSaleCoobooksByType(_foodType);
            refBtn_ReplaceOnSaleFood.gameObject.SetActive(menuList.Count > 0);
            refImg_haveNew.gameObject.SetActive(menuList.Any(info => info.isNew));
            _targetMenuList = menuList;
        }

        /// <summary>
        /// 设置厨师菜单新状态图标显示
        /// </summary>
        /// <param name="type"></param>
        /// <param name="state"></param>
        void OnSetMenuNewShowState(CookbookType type, bool state)
        {
            // The event is global, so only updates for this panel's cookbook type may change the
            // badge.
            if (_foodType == type)
            {
                refImg_haveNew.gameObject.SetActive(state);
            }
        }

        void SetKitchenArea()
        {
            int _typeOrder = (int)_foodType;
            // Shows only the child whose index equals the enum value; for example value 2 leaves
            // just the third child active, and a value at or past childCount hides them all.
            for (int i = 0; i < refImage_KitchenArea.childCount; i++)
            {
                refImage_KitchenArea.GetChild(i).gameObject.SetActive(_typeOrder == i);
            }
        }

        /// <summary>
        /// Order matters: _foodType and _currentMenuInfo must be set before CheckMenuListState,
        /// SetKitchenArea and RefreshInfo, which all read them.
        /// </summary>
        public void LoadPanelInfo(CookbookType cookType)
        {
            _foodType = cookType;
            _currentMenuInfo = MBSingleton<UserController>.Instance.GetOnsaleMenuInfo(cookType);
            CheckMenuListState();
            SetKitchenArea();
            RefreshInfo(_currentMenuInfo);
        }

        /// <summary>
        /// Rebuilds the dish area from the given menu, then refreshes the study button, the
        /// max-star state, both NPCs and the income text, so one call redraws the whole panel.
        /// </summary>
        void RefreshInfo(MenuInfo menuInfo)
        {
            _currentMenuInfo = menuInfo;
            var _currentExp = menuInfo.exp;      //经验不能超过最大经验
            // Clamps the shown experience to the fifth-quality requirement; with exp 1300 and a
            // cap of 1200 the label and bar use 1200.
            _currentExp = Mathf.Min(_currentExp, menuInfo.qualityExpNeed5);
            refImg_FoodIcon.sprite = menuInfo.recipeIconSprite;
            refTp_FoodName.text = menuInfo.recipeName;      //菜品名称
            refTp_FoodPrice.text = menuInfo.qualityPrice.ToString();
            var price = menuInfo.NextLevelPrice - menuInfo.qualityPrice;
            // Shows the price gain of the next level, floored at zero: 120 next against 100 now
            // shows "+20", and a lower next price shows "+0".
            refTp_NextFoodPrice.text = "+" + (price >= (DORLABEX.Math.HugeNum)0 ? price : (DORLABEX.Math.HugeNum)0);//菜品升级价格预览
            refTp_FoodHard.text = "难度：" + menuInfo.difficultyShow.ToString(); //菜品的难度
            refTp_FoodProficiency.text = _currentExp + "/" + menuInfo.NextStarLevelExpNeed;//菜品的熟练度
            // Fill ratio is current experience over the next star requirement; 50 of 200 gives
            // 0.25.
            refImg_ProgressFill.GetComponent<SlicedFilledImage>().fillAmount = 1.0f / menuInfo.NextStarLevelExpNeed * _currentExp;//菜品进度条
            // The leading {0} placeholder is passed to IconFormat with the gold icon index,
            // followed by the study cost.
            refTp_CookLevelUpCost.text = ("{0}" + menuInfo.StudyCost.ToString()).IconFormat(IconIndex.金币); //菜谱升级消耗材料数量
            menuInfo.SetStarLevel(refStarLevelRoot, menuInfo.lv);

            // Runs before CheckIsMax so that the max-star check has the last word on the study
            // button state.
            CheckCanStudyState();
            CheckIsMax();
            InitNpcView();
            RefreshIncome();
        }

        /// <summary>
        /// 检查菜谱是否可以进行熟练度提升
        /// </summary>
        void CheckCanStudyState(TemplateUserInfo info = null)
        {
            // At max level nothing is changed here; CheckIsMax handles the disabled state instead.
            if (_currentMenuInfo.IsMaxLevel) return;
            var state = MBSingleton<UserController>.Instance.CanConsumeChips(_currentMenuInfo.StudyCost);
            SetUpgradeBtnState(state);
            if (!state)
            {
                // When the cost cannot be paid, the disabled sprite is swapped for the first
                // configured button state sprite; SpriteState is a struct, so it is copied, edited
                // and assigned back.
                var spriteState = refBtn_StudyCookBook.button.spriteState;
                spriteState.disabledSprite = _config.Btn_State[0];
                refBtn_StudyCookBook.button.spriteState = spriteState;
            }
        }

        /// <summary>
        /// Tints the cost label with the can or cannot colour, calls UndoAll on the button's
        /// dontInteract control when the state is true and Do when it is false.
        /// </summary>
        void SetUpgradeBtnState(bool state)
        {
            refTp_CookLevelUpCost.color = state ? _config.m_CanColor : _config.m_CantColor;
            if (state)
            {
                refBtn_StudyCookBook.individControl.dontInteract.UndoAll();
                return;
            }
            refBtn_StudyCookBook.individControl.dontInteract.Do();
        }

        /// <summary>
        /// 检查菜谱是否已经满星
        /// </summary>
        void CheckIsMax()
        {
            // The button label and the visibility of the cost's parent both follow IsMaxLevel, so
            // a maxed dish shows the full-star text with no cost.
            refBtn_StudyCookBook.GetComponentInChildren<TextMeshProUGUI>().text = _currentMenuInfo.IsMaxLevel ? "已满星" : "菜谱提升";
            if (_currentMenuInfo.IsMaxLevel)
            {
                SetUpgradeBtnState(false);
            }
            refTp_CookLevelUpCost.transform.parent.gameObject.SetActive(!_currentMenuInfo.IsMaxLevel);
        }

        /// <summary>
        /// 熟练度升级点击事件
        /// </summary>
        void OnStudyBtnClick()
        {
            // Completes any running tweens on the panel transform before closing, so it does not
            // close mid-animation.
            transform.DOKill(true);
            base.Close(null, true);
            // The study cost is consumed before switching to the catch-sea flow, which receives
            // the menu being studied.
            MBSingleton<UserController>.Instance.ConsumeChip(_currentMenuInfo.StudyCost);
            MBSingleton<GameDirector>.Instance.ToCatchSea(_currentMenuInfo);
        }

        /// <summary>
        /// 替换售卖中的菜单
        /// </summary>
        void OnReplaceOnSaleFoodBtnClick()
        {
            // Uses the list cached by the last CheckMenuListState; the button is hidden when that
            // list was empty.
            GameController.Instance.OpenPanel<UIOnSaleFoodListPanel>(null).LoadMenuList(_targetMenuList, _foodType);
        }

        /// <summary>
        /// 初始化NPC
        /// </summary>
        public void InitNpcView()
        {
            // Re-reads the controller and animators on each call and hides both level-up particle
            // objects, which only the upgrade handlers turn back on.
            _userCtrl = MBSingleton<UserController>.Instance;
            _chefAnimator = refChefRaw.GetComponentInChildren<Animator>();
            _fisherManAnimator = refFishingManRaw.GetComponentInChildren<Animator>();
            refChef_LevelUp.gameObject.SetActive(false);
            refFisherMan_LevelUp.gameObject.SetActive(false);
            RefreshChefView();
            RefreshFisherManView();
        }

        /// <summary>
        /// 刷新厨师状态
        /// </summary>
        void RefreshChefView()
        {
            // Reloads the chef info for the current type, so fields read later here and in
            // IsCanUpgrade and the analytics call reflect the latest level.
            _currentChefInfo = _userCtrl.GetChefInfo(_foodType);
            SetNpcMesh(refChefSkins);
            float _cutTime = 0f;
            string levelDesc = "缺少难易度标准";
            float timeValue = 99;
            EvaluationInfo desInfo = new EvaluationInfo();
            refTp_ChefGrade.text = "当前等级：" + _currentChefInfo.level;
            refTp_ChefPowerNumber.text = "能力：" + _currentChefInfo.cookAbility;
            refTp_ChefLevelUpCost.text = ("{0}" + _currentChefInfo.chefUpPrice.ToString()).IconFormat(IconIndex.金币);
            // Cook time depends on the chef's cook ability and the dish difficulty; the evaluation
            // table maps that time to a description and a 1-based level.
            var _currentTime = _userCtrl.GetChefCookTime(_currentChefInfo.cookAbility, _currentMenuInfo.difficulty);
            timeValue = _currentTime;
            desInfo = evaluationTable.GetMakeTimeEvaluation(_currentTime);
            levelDesc = desInfo.evaluation;

            float _nextTime = _currentTime;
            if (!CheckNPCIsMaxLevel())
            {
                // The next time uses the ability of level + 1, computed only below max level; at
                // max level it stays equal to the current time.
                _nextTime = _userCtrl.GetChefCookTime(_userCtrl.GetChefInfo(_foodType, _currentChefInfo.level + 1).cookAbility, _currentMenuInfo.difficulty);
            }
            // A current time of 8 and a next time of 6.5 give 1.5, shown as "-1.5"; zero or less,
            // as at max level, shows the optimal-state text.
            _cutTime = _currentTime - _nextTime;
            // Each shake resets the scale to one when it completes, so repeated refreshes do not
            // leave the label scaled.
            refTp_ChefMakeTime.transform.DOShakeScale(0.3f, 0.1f, 10).onComplete = () =>
                refTp_ChefMakeTime.transform.localScale = Vector3.one;
            refTp_ChefMakeTime.text = "制作时间：" + timeValue.ToString() + "秒";
            refTp_ChefNextMakeTime.text = _cutTime <= 0 ? "当前已达最优状态" : "升级后 -" + _cutTime;
            // Compares the new evaluation with the text still on screen; only when it changes does
            // the label shake harder, swap its root background to descSprite[level - 1] and fire
            // the chef's LevelUp trigger.
            if (levelDesc != refTp_ChefPower.text)
            {
                refTp_ChefPower.transform.DOShakeScale(0.3f, 1.3f, 10).onComplete = () =>
                    refTp_ChefPower.transform.localScale = Vector3.one;
                refTp_ChefPower.transform.RootParent<Image>().sprite = _config.m_UIKitchenPanelConf.descSprite[desInfo.level - 1];//根据等级，改变背景图片
                _chefAnimator.SetTrigger("LevelUp");
            }
            else
            {
                refTp_ChefPower.transform.DOShakeScale(0.3f, 0.3f, 10).onComplete = () =>
                    refTp_ChefPower.transform.localScale = Vector3.one;
            }
            refTp_ChefPower.text = levelDesc;//增加制作等级描述
            // Affordability sets the button first; at max level it is then forced off and the cost
            // text becomes Max.
            isCanUpgrade = IsCanUpgrade();
            SetChefUpgradeBtnState(isCanUpgrade);
            if (CheckNPCIsMaxLevel())
            {
                SetChefUpgradeBtnState(false);
                refTp_ChefLevelUpCost.text = "Max";
            }
        }

        /// <summary>
        /// 刷新钓鱼人状态
        /// </summary>
        void RefreshFisherManView()
        {
            // Same flow as RefreshChefView, using the sea catcher info, fishing ability and ready
            // time instead of cook values.
            _currentFisherManInfo = _userCtrl.GetSeaCatcherInfo(_foodType);
            SetNpcMesh(refFisherSkins);
            float _cutTime = 0f;
            string levelDesc = "缺少难易度标准";
            float timeValue = 99;
            EvaluationInfo desInfo = new EvaluationInfo();
            refTp_FishingManGrade.text = "当前等级：" + _currentFisherManInfo.level;//当前等级
            refTp_FIshingManPower.text = "能力：" + _currentFisherManInfo.fishingAbility;//制作能力
            refTp_FishingManLevelUpCost.text = ("{0}" + _currentFisherManInfo.fisherManUpPrice.ToString()).IconFormat(IconIndex.金币);//等级提升价格
            float _currentTime = _userCtrl.GetSeaCatcherReadyTime(_currentFisherManInfo.fishingAbility, _currentMenuInfo.difficulty);//制作时间
            timeValue = _currentTime;
            desInfo = evaluationTable.GetMakeTimeEvaluation(_currentTime);
            levelDesc = desInfo.evaluation;

            float _nextTime = _currentTime;
            // Passing false makes CheckNPCIsMaxLevel test the fisherman instead of the chef.
            if (!CheckNPCIsMaxLevel(false))
            {
                _nextTime = _userCtrl.GetSeaCatcherReadyTime(_userCtrl.GetSeaCatcherInfo(_foodType, _currentFisherManInfo.level + 1).fishingAbility, _currentMenuInfo.difficulty);
            }

            _cutTime = _currentTime - _nextTime;
            refTp_FishingManMakeTime.transform.DOShakeScale(0.3f, 0.1f, 10).onComplete = () =>
                    refTp_FishingManMakeTime.transform.localScale = Vector3.one;
            refTp_FishingManMakeTime.text = "制作时间：" + timeValue.ToString() + "秒";//制作时间
            refTp_FishingManNextMakeTime.text = _cutTime <= 0 ? "当前已达最优状态" : "升级后 -" + _cutTime;//升级后的制作时间差值
            // A change of evaluation text is what triggers the strong shake, the background swap
            // and the fisherman's LevelUp trigger.
            if (refTp_FishingManPower.text != levelDesc)
            {
                refTp_FishingManPower.transform.DOShakeScale(0.3f, 1.3f, 10).onComplete = () =>
                    refTp_FishingManPower.transform.localScale = Vector3.one;
                refTp_FishingManPower.transform.RootParent<Image>().sprite = _config.m_UIKitchenPanelConf.descSprite[desInfo.level - 1];//根据等级，改变背景图片
                _fisherManAnimator.SetTrigger("LevelUp");
            }
            else
            {
                refTp_FishingManPower.transform.DOShakeScale(0.3f, 0.3f, 10).onComplete = () =>
                    refTp_FishingManPower.transform.localScale = Vector3.one;
            }
            refTp_FishingManPower.text = levelDesc;//等级提示
            // After this line the shared isCanUpgrade field holds the fisherman result.
            isCanUpgrade = IsCanUpgrade(false);
            SetFisherManUpgradeBtnState(isCanUpgrade);
            if (CheckNPCIsMaxLevel(false))
            {
                SetFisherManUpgradeBtnState(false);
                refTp_FishingManLevelUpCost.text = "Max";
            }
        }

        /// <summary>
        /// Defaults to the chef; false selects the fisherman check for the same cookbook type.
        /// </summary>
        bool CheckNPCIsMaxLevel(bool isChef = true)
        {
            if (isChef)
                return MBSingleton<UserController>.Instance.IsChefMaxLevel(_foodType);
            else
                return MBSingleton<UserController>.Instance.IsSeaCatherMaxLevel(_foodType);
        }

        /// <summary>
        /// Reads the upgrade price from the cached NPC info, so it reflects whatever the last
        /// refresh of that NPC loaded.
        /// </summary>
        bool IsCanUpgrade(bool isChef = true)
        {
            return MBSingleton<UserController>.Instance.CanConsumeChips(isChef ? _currentChefInfo.chefUpPrice : _currentFisherManInfo.fisherManUpPrice);
        }

        /// <summary>
        /// Runs on each user info update; the study button is rechecked first, and each NPC button
        /// is rechecked only below max level so that affordability cannot re-enable a button
        /// showing Max.
        /// </summary>
        void OnGoldCountChanged(TemplateUserInfo info = null)
        {
            CheckCanStudyState(info);
            if (!CheckNPCIsMaxLevel())
            {
                SetChefUpgradeBtnState(IsCanUpgrade());
            }
            if (!CheckNPCIsMaxLevel(false))
            {
                SetFisherManUpgradeBtnState(IsCanUpgrade(false));
            }
        }

        /// <summary>
        /// Same pattern as SetUpgradeBtnState, applied to the chef cost label and button.
        /// </summary>
        void SetChefUpgradeBtnState(bool state)
        {
            refTp_ChefLevelUpCost.color = state ? _config.m_CanColor : _config.m_CantColor;
            if (state)
            {
                refBtn_ChefLevelUp.individControl.dontInteract.UndoAll();
                return;
            }
            refBtn_ChefLevelUp.individControl.dontInteract.Do();
        }

        /// <summary>
        /// Same pattern as SetUpgradeBtnState, applied to the fisherman cost label and button.
        /// </summary>
        void SetFisherManUpgradeBtnState(bool state)
        {
            refTp_FishingManLevelUpCost.color = state ? _config.m_CanColor : _config.m_CantColor;
            if (state)
            {
                refBtn_FishingManLevelUp.individControl.dontInteract.UndoAll();
                return;
            }
            refBtn_FishingManLevelUp.individControl.dontInteract.Do();
        }

        /// <summary>
        /// 设置外形，根据菜系显示对应的外形
        /// </summary>
        void SetNpcMesh(Transform meshRoot)
        {
            // Index-to-enum matching as in SetKitchenArea: only the skin whose child index equals
            // the cookbook type stays active.
            int foodOrder = (int)_foodType;
            for (int i = 0; i < meshRoot.childCount; i++)
            {
                GameObject child = meshRoot.GetChild(i).gameObject;
                if (i == foodOrder)
                    child.SetActive(true);
                else
                    child.SetActive(false);
            }
        }

        /// <summary>
        /// 厨师升级
        /// </summary>
        void OnChefUpgradeBtnClick()
        {
            // The particle object is activated before Play, since InitNpcView leaves it inactive.
            refChef_LevelUp.gameObject.SetActive(true);
            refChef_LevelUp.GetComponent<ParticleSystem>().Play();
            MBSingleton<UserController>.Instance.AddChefLv(_foodType);
            // Emitting the income event also reaches this panel's RefreshIncome, which is
            // subscribed in AddEvent.
            GameController.Instance.onRefreshChefIncome.Emit();
            // Rechecked because the upgrade spent gold that the study cost may have relied on.
            CheckCanStudyState();
            RefreshChefView();
            // Runs after RefreshChefView so the logged level is the new one and level - 1 the
            // previous one; the type is sent 1-based, and 1 marks the chef.
            MelravanGameAnalytics.melravan_game_develop_levelup(_currentChefInfo.level, _currentChefInfo.level - 1, (int)_currentChefInfo.cookbookType + 1, 1, "厨师");
        }

        /// <summary>
        /// 钓鱼人升级
        /// </summary>
        void OnFisherManUpgradeBtnClick()
        {
            refFisherMan_LevelUp.gameObject.SetActive(true);
            refFisherMan_LevelUp.GetComponent<ParticleSystem>().Play();
            MBSingleton<UserController>.Instance.AddSeaCatcherLv(_foodType);
            GameController.Instance.onRefreshChefIncome.Emit();
            CheckCanStudyState();
            RefreshFisherManView();
            // Same call as the chef upgrade, with 2 in place of 1 for the fisherman.
            MelravanGameAnalytics.melravan_game_develop_levelup(_currentFisherManInfo.level, _currentFisherManInfo.level - 1, (int)_currentFisherManInfo.cookbookType + 1, 2, "厨师");
        }

        public void RefreshIncome()
        {
            // A punch scale on the income label, reset to one on completion, marks each refresh.
            refTp_Income.transform.DOPunchScale(Vector3.one * 0.3f, 0.3f, 10).onComplete =() =>
            refTp_Income.transform.localScale = Vector3.one;
            // Shows the per-minute income of the team for the current cookbook type after the gold
            // icon.
            refTp_Income.text = "收益:{0}".IconFormat(IconIndex.金币) + MBSingleton<UserController>.Instance.GetOneTeamIncomePerMin(_foodType)+"/分钟";
        }

        /// <summary>
        /// Read-only accessors over the serialized references; the methods above go through these
        /// rather than the fields.
        /// </summary>
        public DORLABEX.UI.UIButtonProxy refBtn_ChefLevelUp => _refBtn_ChefLevelUp;
        public DORLABEX.UI.UIButtonProxy refBtn_FishingManLevelUp => _refBtn_FishingManLevelUp;
        public DORLABEX.UI.UIButtonProxy refBtn_ReplaceOnSaleFood => _refBtn_ReplaceOnSaleFood;
        public DORLABEX.UI.UIButtonProxy refBtn_StudyCookBook => _refBtn_StudyCookBook;
        public UnityEngine.ParticleSystem refChef_LevelUp => _refChef_LevelUp;
        public UnityEngine.RectTransform refChefRaw => _refChefRaw;
        public UnityEngine.RectTransform refChefSkins => _refChefSkins;
        public UnityEngine.ParticleSystem refFisherMan_LevelUp => _refFisherMan_LevelUp;
        public UnityEngine.RectTransform refFisherSkins => _refFisherSkins;
        public UnityEngine.RectTransform refFishingManRaw => _refFishingManRaw;
        public UnityEngine.RectTransform refGuideUpgradePoint => _refGuideUpgradePoint;
        public UnityEngine.RectTransform refImage_KitchenArea => _refImage_KitchenArea;
        public UnityEngine.UI.Image refImg_FoodIcon => _refImg_FoodIcon;
        public UnityEngine.UI.Image refImg_haveNew => _refImg_haveNew;
        public UnityEngine.RectTransform refImg_ProgressFill => _refImg_ProgressFill;
        public UnityEngine.RectTransform refStarLevelRoot => _refStarLevelRoot;
        public TMPro.TextMeshProUGUI refTp_ChefGrade => _refTp_ChefGrade;
        public TMPro.TextMeshProUGUI refTp_ChefLevelUpCost => _refTp_ChefLevelUpCost;
        public TMPro.TextMeshProUGUI refTp_ChefMakeTime => _refTp_ChefMakeTime;
        public TMPro.TextMeshProUGUI refTp_ChefNextMakeTime => _refTp_ChefNextMakeTime;
        public TMPro.TextMeshProUGUI refTp_ChefPower => _refTp_ChefPower;
        public TMPro.TextMeshProUGUI refTp_ChefPowerNumber => _refTp_ChefPowerNumber;
        public TMPro.TextMeshProUGUI refTp_CookLevelUpCost => _refTp_CookLevelUpCost;
        public TMPro.TextMeshProUGUI refTp_FishingManGrade => _refTp_FishingManGrade;
        public TMPro.TextMeshProUGUI refTp_FishingManLevelUpCost => _refTp_FishingManLevelUpCost;
        public TMPro.TextMeshProUGUI refTp_FishingManMakeTime => _refTp_FishingManMakeTime;
        public TMPro.TextMeshProUGUI refTp_FishingManNextMakeTime => _refTp_FishingManNextMakeTime;
        public TMPro.TextMeshProUGUI refTp_FishingManPower => _refTp_FishingManPower;
        public TMPro.TextMeshProUGUI refTp_FIshingManPower => _refTp_FIshingManPower;
        public TMPro.TextMeshProUGUI refTp_FoodHard => _refTp_FoodHard;
        public TMPro.TextMeshProUGUI refTp_FoodName => _refTp_FoodName;
        public TMPro.TextMeshProUGUI refTp_FoodPlace => _refTp_FoodPlace;
        public TMPro.TextMeshProUGUI refTp_FoodPrice => _refTp_FoodPrice;
        public TMPro.TextMeshProUGUI refTp_FoodProficiency => _refTp_FoodProficiency;
        public TMPro.TextMeshProUGUI refTp_Income => _refTp_Income;
        public TMPro.TextMeshProUGUI refTp_NextFoodPrice => _refTp_NextFoodPrice;
    }
}
