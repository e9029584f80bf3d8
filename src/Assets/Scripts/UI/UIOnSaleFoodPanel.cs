/*
 * Shows the details of one menu of a cookbook type and offers three actions: study it, replace the
 * on-sale menu, or go back to the handbook. The details are icon, name, price, price gain,
 * difficulty, proficiency progress, stars and study cost. ViewDidLoad caches the panel config and
 * hooks the buttons and the global events. The same handlers come off in ViewWillClose, or earlier
 * when GameController reports a scene load. A caller then invokes LoadOnSaleFoodInfo, which
 * records the type, refreshes the new badge and candidate list, and either fills the details or
 * blanks them. SetOnSaleMenu is routed to RefreshInfo, so the panel redraws whenever that event is
 * emitted while it is open.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DORLABEX.Util;
using DORLABEX.UI;
using JalriDor.Controllers;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using TMPro;

namespace ChefOfJalriDor.UI
{
    //对应图片路径 -- >
    //菜谱面板
    //UI_prefabs/UIPanelParent/UIFoodListPanel
    [DisallowMultipleComponent]
    public class UIOnSaleFoodPanel : DORLABEX.View.ViewScriptBase
    {
        private const string TAG = "UIOnSaleFoodPanel";

        #region 引用并缓存下面的组件

        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_ReplaceOnSaleFood;
        public DORLABEX.UI.UIButtonProxy refBtn_ReplaceOnSaleFood { get { return _refBtn_ReplaceOnSaleFood; } }

        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_StudyCookBook;
        public DORLABEX.UI.UIButtonProxy refBtn_StudyCookBook { get { return _refBtn_StudyCookBook; } }

        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refButton_Close;
        public DORLABEX.UI.UIButtonProxy refButton_Close { get { return _refButton_Close; } }

        [SerializeField] protected Image _refImg_FoodIcon;
        public Image refImg_FoodIcon { get { return _refImg_FoodIcon; } }

        [SerializeField] protected Image _refImg_haveNew;
        public Image refImg_haveNew { get { return _refImg_haveNew; } }

        [SerializeField] protected RectTransform _refImg_ProgressFill;
        public RectTransform refImg_ProgressFill { get { return _refImg_ProgressFill; } }

        [SerializeField] protected Image _refPanel_HadTips;
        public Image refPanel_HadTips { get { return _refPanel_HadTips; } }

        [SerializeField] protected Image _refPanel_OnSaleTips;
        public Image refPanel_OnSaleTips { get { return _refPanel_OnSaleTips; } }

        [SerializeField] protected RectTransform _refStarLevelRoot;
        public RectTransform refStarLevelRoot { get { return _refStarLevelRoot; } }

        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_FoodName;
        public TMPro.TextMeshProUGUI refTp_FoodName { get { return _refTp_FoodName; } }

        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_FoodProficiency;
        public TMPro.TextMeshProUGUI refTp_FoodProficiency { get { return _refTp_FoodProficiency; } }

        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_Hard;
        public TMPro.TextMeshProUGUI refTp_Hard { get { return _refTp_Hard; } }

        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_NextPrice;
        public TMPro.TextMeshProUGUI refTp_NextPrice { get { return _refTp_NextPrice; } }

        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_Price;
        public TMPro.TextMeshProUGUI refTp_Price { get { return _refTp_Price; } }

        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_StudyCost;
        public TMPro.TextMeshProUGUI refTp_StudyCost { get { return _refTp_StudyCost; } }
        #endregion

        private MenuInfo _currentMenuInfo;
        /// <summary>
        /// Panel config that supplies the affordable and unaffordable cost colours and the button
        /// sprites.
        /// </summary>
        private PanelConfig _config;

        /// <summary>
        /// Sale-ready menus of the current type, filled by CheckMenuListState and handed on
        /// unchanged to the list panel.
        /// </summary>
        private List<MenuInfo> _targetMenuList;

        private CookbookType _currentType;

        /// <summary>
        /// When false, the HadTips panel is shown.
        /// </summary>
        private bool _isOnSale;



        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            _config = MBSingleton<DataManager>.Instance.m_PanelConfig;

            AddEvent();
        }

        public override void ViewWillClose()
        {
            RemoveOldCookEvent();
        }

        #region add/remove Event


        private void AddEvent()
        {

            refBtn_StudyCookBook.button.onClick.AddListener(OnStudyBtnClick);
            refBtn_ReplaceOnSaleFood.button.onClick.AddListener(OnReplaceOnSaleFoodBtnClick);
            refButton_Close.button.onClick.AddListener(OnCloseBtnClick);

            // Hooking scene load lets the panel drop all its listeners if a new scene loads before
            // ViewWillClose runs.
            GameController.Instance.OnSceneLoad.Add(RemoveOldCookEvent);
            GlobalEvent.SetOnSaleMenu.Add(RefreshInfo);
            GlobalEvent.SetTargetMenuHaveNewState.Add(OnSetMenuNewShowState);

        }

        /// <summary>
        /// sceneName is not read; the parameter lets the method fit OnSceneLoad, and the default
        /// lets ViewWillClose call it with no argument.
        /// </summary>
        private void RemoveOldCookEvent(string sceneName = null)
        {
            refBtn_StudyCookBook.button.onClick.RemoveListener(OnStudyBtnClick);
            refBtn_ReplaceOnSaleFood.button.onClick.RemoveListener(OnReplaceOnSaleFoodBtnClick);
            refButton_Close.button.onClick.RemoveListener(OnCloseBtnClick);

            GameController.Instance.OnSceneLoad.Remove(RemoveOldCookEvent);
            GlobalEvent.SetOnSaleMenu.Remove(RefreshInfo);
            GlobalEvent.SetTargetMenuHaveNewState.Remove(OnSetMenuNewShowState);

        }

  
        #endregion


        private void CheckMenuListState()
        {
            var _list = MBSingleton<UserController>.Instance.GetCanSaleCoobooksByType(_currentType);
            refPanel_HadTips.gameObject.SetActive(!_isOnSale);
            // The badge shows if any sale-ready menu of this type is flagged new; an empty list
            // hides it.
            refImg_haveNew.gameObject.SetActive(_list.Any(info => info.isNew));
            _targetMenuList = _list;

        }

        #region 按菜谱赋值

        private void OnSetMenuNewShowState(CookbookType type,bool state)
        {
            // Events for other cookbook types are ignored.
            if (_currentType == type)
                refImg_haveNew.gameObject.SetActive(state);

        }

        public void LoadOnSaleFoodInfo(MenuInfo menuInfo, CookbookType cookType, bool isOnSale = false)
        {

            _currentType = cookType;
            _isOnSale = isOnSale;
            CheckMenuListState();

            if (menuInfo != null)
                RefreshInfo(menuInfo);
            else
                SetNull();

        }

        /// <summary>
        /// With no menu, the study button is made non-interactive and the icon is cleared; the
        /// other labels keep whatever they showed before.
        /// </summary>
        private void SetNull()
        {
            refBtn_StudyCookBook.individControl.dontInteract.Do();
            refImg_FoodIcon.sprite = null;
        }

        /// <summary>
        /// 添加的菜谱信息
        /// </summary>
        /// <param name="menuInfo"></param>
        private void RefreshInfo(MenuInfo menuInfo)
        {
            _currentMenuInfo = menuInfo;

            var _currentExp = menuInfo.exp;

            // Caps the shown exp at the five-star requirement; for example, exp 130 with
            // qualityExpNeed5 at 100 shows 100.
            _currentExp =Mathf.Min(_currentExp,menuInfo.qualityExpNeed5);
            refImg_FoodIcon.sprite = menuInfo.recipeIconSprite;
            refTp_FoodName.text = menuInfo.recipeName;


            refTp_Price.text = menuInfo.qualityPrice.ToString();
            refTp_StudyCost.text = menuInfo.StudyCost.ToString();


            // The gain never shows below zero: NextLevelPrice 120 and qualityPrice 100 show "+20",
            // and a negative difference shows "+0".
            var _nextPrice = menuInfo.NextLevelPrice - menuInfo.qualityPrice ;
            refTp_NextPrice.text = "+" + ((_nextPrice >= 0) ? _nextPrice : 0).ToString();

            refTp_Hard.text = "难度：" + menuInfo.difficultyShow;
            refTp_FoodProficiency.text = (_currentExp) + "/" + menuInfo.NextStarLevelExpNeed;

            // Fill is exp divided by the next star's requirement; for example, 30 of 120 gives
            // 0.25.
            refImg_ProgressFill.GetComponent<SlicedFilledImage>().fillAmount = 1f / menuInfo.NextStarLevelExpNeed * _currentExp;
            menuInfo.SetStarLevel(refStarLevelRoot, menuInfo.lv);


            // Affordability is checked first and CheckIsMax runs after it, so a max-level menu
            // always ends with the study button off, even when the cost is affordable.
            CheckCanStudyState();

            //检查是否已经满级
            CheckIsMax();
        }


        private void SetUpgradeBtnState(bool state)
        {

            refTp_StudyCost.color = state ? _config.m_CanColor : _config.m_CantColor;

            if (state)
            {
                refBtn_StudyCookBook.individControl.dontInteract.UndoAll();
            }
            else
                refBtn_StudyCookBook.individControl.dontInteract.Do();
        }

        /// <summary>
        /// The info argument is not read; affordability comes from CanConsumeChips with the study
        /// cost and false.
        /// </summary>
        private void CheckCanStudyState(JalriDor.DataTemplates.TemplateUserInfo info = null)
        {
            bool _canStudy = MBSingleton<UserController>.Instance.CanConsumeChips(_currentMenuInfo.StudyCost, false);

            SetUpgradeBtnState(_canStudy);

            if (!_canStudy)
            {
                var spriteState = refBtn_StudyCookBook.button.spriteState;
                // When the cost is unaffordable, the disabled sprite becomes the first Btn_State
                // entry; this method does not restore it when the cost becomes affordable.
                spriteState.disabledSprite = _config.Btn_State[0];
                refBtn_StudyCookBook.button.spriteState = spriteState;
            }
        }
        private void CheckIsMax()
        { 
            refBtn_StudyCookBook.GetComponentInChildren<TextMeshProUGUI>().text = _currentMenuInfo.IsMaxLevel ? "已满星" : "菜谱提升";
            if (_currentMenuInfo.IsMaxLevel)
                SetUpgradeBtnState(false);

            // Hides the cost label's parent group at max level.
            refTp_StudyCost.transform.parent.gameObject.SetActive(!_currentMenuInfo.IsMaxLevel);
        }

        #endregion

        #region 按钮事件

        private void OnStudyBtnClick()
        {
            // Closes first, then charges the study cost without checking it again in this method;
            // the button's interactivity set by CheckCanStudyState is the only gate here.
            Close(null, true);
            MBSingleton<UserController>.Instance.ConsumeChip(_currentMenuInfo.StudyCost);
            MBSingleton<JalriDor.Games.GameDirector>.Instance.ToCatchSea(_currentMenuInfo);
        }

        private void OnReplaceOnSaleFoodBtnClick()
        {

            // Passes the candidate list and type gathered in CheckMenuListState to the list panel.
            GameController.Instance.OpenPanel<UIOnSaleFoodListPanel>().LoadMenuList(_targetMenuList, _currentType);

        }

        private void OnCloseBtnClick()
        {
            // Opens the handbook panel; this handler does not call Close itself.
            MBSingleton<JalriDor.Games.GameDirector>.Instance.OpenPanel<UIFoodHandBookPanel>();
        }


        #endregion 
    }
}
