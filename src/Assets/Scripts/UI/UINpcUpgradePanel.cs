/*
 * Lets the player level up either the chef or the sea catcher tied to one cookbook type, and shows
 * what the next level gains. InitView picks the mode and the NPC animator, then calls RefreshUI.
 * RefreshUI reads the level data and the on-sale menu from UserController, computes the current
 * time for that menu's difficulty and the saving one level up, and fills the labels. The upgrade
 * button's state follows whether UserController reports the price as payable; this is rechecked on
 * each user info update and forced off at max level. A click raises the level, plays the particle
 * effect, emits the income refresh event and redraws the panel.
 */
using DG.Tweening;
using DORLABEX.EventDispacher;
using DORLABEX.UI;
using DORLABEX.Util;
using DORLABEX.View;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ChefOfJalriDor.UI
{
    [DisallowMultipleComponent]
    public class UINpcUpgradePanel : ViewScriptBase
    {
        #region Module private fields
        private const string TAG = nameof(UINpcUpgradePanel);
        /// <summary>
        /// The cookbook type and mode are set by InitView, and every later lookup, affordability
        /// check and upgrade call uses them.
        /// </summary>
        private CookbookType _foodType;
        private bool isCanUpgrade;
        private bool isChefMode;
        /// <summary>
        /// Level data cached by RefreshUI. IsCanUpgrade reads the price from the info that matches
        /// the mode, so RefreshUI must have run before any affordability check.
        /// </summary>
        private ChefLevelInfo _currentChefInfo;
        private FisherManLevelInfo _currentFisherManInfo;
        /// <summary>
        /// Assigned in InitView, so RefreshUI depends on InitView having run first.
        /// </summary>
        private UserController _userCtrl;
        private ChefEvaluationTable evaluationTable;
        /// <summary>
        /// Animator found under the chef or angler root, chosen by mode. It is triggered when the
        /// evaluation text changes.
        /// </summary>
        private Animator _npcAnimator;
        /// <summary>
        /// Supplies the colours used for the cost text when the price can and cannot be paid.
        /// </summary>
        private PanelConfig _config;
        #endregion Module private fields

        #region Reference Members

        ///<summary>
        /// Auto Bind Component: [UnityEngine.RectTransform] name:"AnglerRaw"
        ///</summary>
        [SerializeField] protected UnityEngine.RectTransform _refAnglerRaw;

        ///<summary>
        /// Auto Bind Component: [UnityEngine.RectTransform] name:"BtnLevelUp"
        ///</summary>
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_LevelUp;

        ///<summary>
        /// Auto Bind Component: [UnityEngine.RectTransform] name:"Close"
        ///</summary>
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refButton_Close;

        ///<summary>
        /// Auto Bind Component: [UnityEngine.RectTransform] name:"ChefRaw"
        ///</summary>
        [SerializeField] protected UnityEngine.RectTransform _refChefRaw;

        ///<summary>
        /// Auto Bind Component: [UnityEngine.UI.Image] name:"ImgCookIcon"
        ///</summary>
        [SerializeField] protected UnityEngine.UI.Image _refImg_CookBookIcon;

        ///<summary>
        /// Auto Bind Component: [UnityEngine.ParticleSystem] name:"LevelUp"
        ///</summary>
        [SerializeField] protected UnityEngine.ParticleSystem _refNPC_LevelUp;

        ///<summary>
        /// Auto Bind Component: [UnityEngine.RectTransform] name:"StartLevelRoot"
        ///</summary>
        [SerializeField] protected UnityEngine.RectTransform _refStartLevelRoot;

        ///<summary>
        /// Auto Bind Component: [TMPro.TextMeshProUGUI] name:"Tp_CantBuy"
        ///</summary>
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_CantBuy;

        ///<summary>
        /// Auto Bind Component: [TMPro.TextMeshProUGUI] name:"Tp_FoodDifc"
        ///</summary>
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_FoodDifc;

        ///<summary>
        /// Auto Bind Component: [TMPro.TextMeshProUGUI] name:"Tp_FoodName"
        ///</summary>
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_FoodName;

        ///<summary>
        /// Auto Bind Component: [TMPro.TextMeshProUGUI] name:"Tp_MakeDifficulty"
        ///</summary>
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_MakeDifficulty;

        ///<summary>
        /// Auto Bind Component: [TMPro.TextMeshProUGUI] name:"Tp_MakeTime"
        ///</summary>
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_MakeTime;

        ///<summary>
        /// Auto Bind Component: [TMPro.TextMeshProUGUI] name:"Tp_NextMakeTime"
        ///</summary>
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_NextMakeTime;

        ///<summary>
        /// Auto Bind Component: [TMPro.TextMeshProUGUI] name:"Tp_NPCLevel"
        ///</summary>
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_NPCLevel;

        ///<summary>
        /// Auto Bind Component: [TMPro.TextMeshProUGUI] name:"Tp_NPCName"
        ///</summary>
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_NPCName;

        ///<summary>
        /// Auto Bind Component: [TMPro.TextMeshProUGUI] name:"Tp_PowerTips"
        ///</summary>
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_PowerTips;

        ///<summary>
        /// Auto Bind Component: [TMPro.TextMeshProUGUI] name:"Tp_UpgradeCost"
        ///</summary>
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_UpgradeCost;

        ///<summary>
        /// Auto Bind Component: [TMPro.TextMeshProUGUI] name:"Tp_UpgradeLabel"
        ///</summary>
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_UpgradeLabel;
        #endregion Reference Members

        #region ViewController Lifecycle

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // The table and config are cached here, before InitView can call RefreshUI, which
            // needs the evaluation table.
            evaluationTable =
                MBSingleton<DataManager>.Instance.m_TableMgr.m_ChefEvaluationTable;
            _config = MBSingleton<DataManager>.Instance.m_PanelConfig;
            AddEvent();
        }


        public override void ViewWillClose()
        {
            RemoveChefPanelEvent();
        }

        #endregion ViewController Lifecycle

        #region Properties
        #region UI Control Selectors

        public UnityEngine.RectTransform refAnglerRaw
        {
            get { return _refAnglerRaw; }
        }

        public DORLABEX.UI.UIButtonProxy refBtn_LevelUp
        {
            get { return _refBtn_LevelUp; }
        }

        public DORLABEX.UI.UIButtonProxy refButton_Close
        {
            get { return _refButton_Close; }
        }

        public UnityEngine.RectTransform refChefRaw
        {
            get { return _refChefRaw; }
        }

        public UnityEngine.UI.Image refImg_CookBookIcon
        {
            get { return _refImg_CookBookIcon; }
        }

        public UnityEngine.ParticleSystem refNPC_LevelUp
        {
            get { return _refNPC_LevelUp; }
        }

        public UnityEngine.RectTransform refStartLevelRoot
        {
            get { return _refStartLevelRoot; }
        }

        public TMPro.TextMeshProUGUI refTp_CantBuy
        {
            get { return _refTp_CantBuy; }
        }

        public TMPro.TextMeshProUGUI refTp_FoodDifc
        {
            get { return _refTp_FoodDifc; }
        }

        public TMPro.TextMeshProUGUI refTp_FoodName
        {
            get { return _refTp_FoodName; }
        }

        public TMPro.TextMeshProUGUI refTp_MakeDifficulty
        {
            get { return _refTp_MakeDifficulty; }
        }

        public TMPro.TextMeshProUGUI refTp_MakeTime
        {
            get { return _refTp_MakeTime; }
        }

        public TMPro.TextMeshProUGUI refTp_NextMakeTime
        {
            get { return _refTp_NextMakeTime; }
        }

        public TMPro.TextMeshProUGUI refTp_NPCLevel
        {
            get { return _refTp_NPCLevel; }
        }

        public TMPro.TextMeshProUGUI refTp_NPCName
        {
            get { return _refTp_NPCName; }
        }

        public TMPro.TextMeshProUGUI refTp_PowerTips
        {
            get { return _refTp_PowerTips; }
        }

        public TMPro.TextMeshProUGUI refTp_UpgradeCost
        {
            get { return _refTp_UpgradeCost; }
        }

        public TMPro.TextMeshProUGUI refTp_UpgradeLabel
        {
            get { return _refTp_UpgradeLabel; }
        }

        #endregion UI Control Selectors
        #endregion Properties

        #region Methods
        private void AddEvent()
        {
            refBtn_LevelUp.button.onClick.AddListener(OnUpgradeBtnClick);
            MBSingleton<UserController>.Instance.onUserInfoUpdate.Add(OnGoldCountChanged);
            // Besides the level-up click, this listens for user info updates to recheck
            // affordability, and for scene loads so every handler is dropped on a scene change as
            // well as on close.
            GameController.Instance.OnSceneLoad.Add(RemoveChefPanelEvent);
        }

        /// <summary>
        /// The optional scene name lets this serve as the OnSceneLoad callback and also be called
        /// from ViewWillClose with no argument. It removes its own scene-load registration too.
        /// </summary>
        private void RemoveChefPanelEvent(string sceneName = null)
        {
            refBtn_LevelUp.button.onClick.RemoveListener(OnUpgradeBtnClick);
            MBSingleton<UserController>.Instance.onUserInfoUpdate.Remove(OnGoldCountChanged);
            GameController.Instance.OnSceneLoad.Remove(RemoveChefPanelEvent);
        }

        public void InitView(CookbookType foodType, bool isChef)
        {
            _foodType = foodType;
            isChefMode = isChef;
            _userCtrl = MBSingleton<UserController>.Instance;
            // Searches the children of the root for the chosen mode. That root needs an Animator,
            // since RefreshUI sets a trigger on it.
            _npcAnimator = (isChef ? refChefRaw : refAnglerRaw).GetComponentInChildren<Animator>();
            RefreshUI();
        }

        private void RefreshUI()
        {

            // Both NPC records are fetched regardless of mode, but only the one that matches the
            // mode is shown and priced.
            _currentChefInfo = _userCtrl.GetChefInfo(_foodType);
            _currentFisherManInfo = _userCtrl.GetSeaCatcherInfo(_foodType);
            // The on-sale menu supplies the difficulty used by every time calculation below, plus
            // the icon, name and star level shown at the end.
            var menu = _userCtrl.GetOnsaleMenuInfo(_foodType);

            float totalReduceTime = 0;
            string evaluation = "缺少难易度标准";
            float makeTime = 99;
            if (isChefMode)
            {
                refAnglerRaw.gameObject.SetActive(false);
                refTp_NPCLevel.text = "当前等级：" + _currentChefInfo.level;
                refTp_NPCName.text = _currentChefInfo.ChefName;
                refTp_PowerTips.text = _currentChefInfo.cookAbility.ToString();
                refTp_UpgradeCost.text = _currentChefInfo.chefUpPrice.ToString();
                refTp_UpgradeLabel.text = "升级厨师";
                // The current cook time comes from this chef's ability and the menu difficulty. It
                // drives both the shown make time and the evaluation text.
                var currentReduceTime = _userCtrl.GetChefCookTime(_currentChefInfo.cookAbility, menu.difficulty);
                makeTime = currentReduceTime;
                evaluation = evaluationTable.GetMakeTimeEvaluation(currentReduceTime).evaluation;
                var nextReduceTime = currentReduceTime;
                // Below max level, the next level's ability gives the next cook time. At max level
                // nextReduceTime stays equal to the current time, so the saving is 0. For example,
                // 12 seconds now and 9 at the next level give a saving of 3.
                if (!CheckIsMaxLevel())
                    nextReduceTime = _userCtrl.GetChefCookTime(_userCtrl.GetChefInfo(_currentChefInfo.cookbookType, _currentChefInfo.level + 1).cookAbility, menu.difficulty);
                totalReduceTime = currentReduceTime - nextReduceTime;
            }
            else
            {
                refChefRaw.gameObject.SetActive(false);
                refTp_NPCLevel.text = "当前等级：" + _currentFisherManInfo.level;
                refTp_NPCName.text = _currentFisherManInfo.fisherManName;
                refTp_PowerTips.text = _currentFisherManInfo.fishingAbility.ToString();
                refTp_UpgradeCost.text = _currentFisherManInfo.fisherManUpPrice.ToString();
                refTp_UpgradeLabel.text = "升级备料员";
                var currentReduceTime =
                    _userCtrl.GetSeaCatcherReadyTime(_currentFisherManInfo.fishingAbility,menu.difficulty);
                makeTime = currentReduceTime;
                evaluation = evaluationTable.GetMakeTimeEvaluation(currentReduceTime).evaluation;
                var nextReduceTime = currentReduceTime;
                // Same calculation using the sea catcher's fishing ability and ready time for the
                // next level.
                if (!CheckIsMaxLevel())
                    nextReduceTime = _userCtrl.GetSeaCatcherReadyTime(_userCtrl
                        .GetSeaCatcherInfo(_currentFisherManInfo.cookbookType, _currentFisherManInfo.level + 1)
                        .fishingAbility,menu.difficulty);

                totalReduceTime = currentReduceTime - nextReduceTime;
            }


            refTp_MakeTime.transform.DOShakeScale(0.3f, strength: 0.1f);
            refTp_MakeTime.text = "制作时间：" + makeTime + "秒";
            // A saving of zero or less shows the best-state text. Otherwise the saving follows a
            // minus sign; a saving of 3 gives "升级后 -3".
            refTp_NextMakeTime.text = totalReduceTime <= 0 ? "当前已达最优状态" : "升级后 -" + totalReduceTime;

            // The comparison is against the text left on the label by the previous refresh, so it
            // must run before the label is overwritten below. On the first refresh it compares
            // against the label's starting text. A changed evaluation gets a bigger shake and
            // fires the NPC's LevelUp trigger.
            if (evaluation != refTp_MakeDifficulty.text)
            {
                // The completion callback resets the scale to one, so the shake leaves no lasting
                // size change.
                refTp_MakeDifficulty.transform.DOShakeScale(0.3f, strength: 1.3f).onComplete = () =>
                {
                    refTp_MakeDifficulty.transform.localScale = Vector3.one;
                };
                _npcAnimator.SetTrigger("LevelUp");

            } else {
                refTp_MakeDifficulty.transform.DOShakeScale(0.3f, strength: 0.3f).onComplete = () =>
                {
                    refTp_MakeDifficulty.transform.localScale = Vector3.one;
                };
            }
            refTp_MakeDifficulty.text = evaluation;



            menu.SetStarLevel(refStartLevelRoot);
            refImg_CookBookIcon.sprite = menu.recipeIconSprite;
            refTp_FoodDifc.text = menu.difficultyShow.ToString();
            refTp_FoodName.text = menu.recipeName;

            // Affordability sets the button first. At max level the button is then forced off and
            // the cost text is replaced with Max, overriding the price written earlier.
            isCanUpgrade = IsCanUpgrade();
            SetUpgradeBtnState(isCanUpgrade);
            if (CheckIsMaxLevel())
            {
                SetUpgradeBtnState(false);
                refTp_UpgradeCost.text = "Max";
            }
                
        }

        /// <summary>
        /// Asks UserController directly rather than the cached infos, so the result reflects any
        /// level change since the last refresh.
        /// </summary>
        private bool CheckIsMaxLevel()
        {
            if (isChefMode)
                return MBSingleton<UserController>.Instance.IsChefMaxLevel(_foodType);
            else
                return MBSingleton<UserController>.Instance.IsSeaCatherMaxLevel(_foodType);
        }

        private bool IsCanUpgrade()
        {
            return MBSingleton<UserController>.Instance.CanConsumeChips(isChefMode?_currentChefInfo.chefUpPrice:_currentFisherManInfo.fisherManUpPrice, false);
        }

        /// <summary>
        /// Runs on every user info update. It is skipped at max level so that the forced-off button
        /// and the Max text from RefreshUI are not overwritten.
        /// </summary>
        private void OnGoldCountChanged(TemplateUserInfo info)
        {
            if (!CheckIsMaxLevel())
                SetUpgradeBtnState(IsCanUpgrade());
        }

        /// <summary>
        /// When state is false, this shows the can't-buy label and uses the unaffordable colour.
        /// The button's interaction is blocked through dontInteract.Do and released through
        /// UndoAll.
        /// </summary>
        private void SetUpgradeBtnState(bool state)
        {
            refTp_CantBuy.gameObject.SetActive(!state);
            refTp_UpgradeCost.color = state ? _config.m_CanColor : _config.m_CantColor;
            if (state)
            {
                refBtn_LevelUp.individControl.dontInteract.UndoAll();
            }
            else
            {
                refBtn_LevelUp.individControl.dontInteract.Do();
            }
        }

        /// <summary>
        /// Raises the level for the current mode, plays the level-up particles and emits
        /// onRefreshChefIncome. RefreshUI then re-reads the new level, recomputes the saving and
        /// rechecks max level and affordability.
        /// </summary>
        private void OnUpgradeBtnClick()
        {
            if (isChefMode)
            {
                MBSingleton<UserController>.Instance.AddChefLv(_foodType);
            }
            else
            {
                MBSingleton<UserController>.Instance.AddSeaCatcherLv(_foodType);
            }

            refNPC_LevelUp.Play();
            GameController.Instance.onRefreshChefIncome.Emit();
            RefreshUI();

        }
        #endregion Methods
    }
}
