/*
 * Drives one restaurant menu slot tied to m_CustomCookType. Start subscribes to global and
 * controller signals, hides the slot, runs Init and adds the slot to AllFoodItemList; OnDestroy
 * undoes each of these. Init runs again whenever the game mode becomes Restaurant. It shows the
 * slot only for an unlocked type: as an empty add-dish slot, or with the on-sale menu's icon,
 * stars and price. The order, new-menu, income and upgrade marks refresh from their signals. The
 * kitchen button opens either the kitchen panel or the list of dishes that can be put on sale.
 */
using ChefOfJalriDor.UI;
using DG.Tweening;
using DORLABEX.Cache;
using DORLABEX.EventDispacher;
using DORLABEX.UI;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Games;
using JalriDor.ScriptTables;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FoodItem : MonoBehaviour
{
    public GameObject m_menuInfoRoot;
    public TextMeshProUGUI m_NullTips;
    public TextMeshProUGUI m_FoodPlace;
    public Image m_haveNew;
    public Image m_FoodIcon;
    public Image m_ChefIcon;
    public Transform StarLevelRoot;

    public TextMeshProUGUI m_FoodPrice;
    public TextMeshProUGUI m_Income;
    public TextMeshProUGUI m_CookOrder;
    public TextMeshProUGUI m_OrderAddTips;
    public Image m_BestIncome;
    public GameObject m_canUpgrade;
    public UIButtonProxy m_KitchenBtn;
    public CookbookType m_CustomCookType;
    /// <summary>
    /// Stays null until LoadMenu runs; CheckCanUpgrade, IsSameMenuInfo and the kitchen button all
    /// branch on it.
    /// </summary>
    private MenuInfo _currentMenu;
    /// <summary>
    /// The last order count shown, so that a rise can be told apart from a drop.
    /// </summary>
    private int orderCount;
    /// <summary>
    /// Set by the first ShakeNewIcon call; it keeps CheckHaveNew from starting a second repeating
    /// shake.
    /// </summary>
    private bool isShakeing;

    public CookbookType CurrentType => _currentMenu.cookbookType;

    /// <summary>
    /// Every started slot; each one removes itself in OnDestroy.
    /// </summary>
    public static List<FoodItem> AllFoodItemList = new List<FoodItem>();
    private void Start()
    {
        m_KitchenBtn.button.onClick.AddListener(OnKitchenBtnClick);
        GlobalEvent.SetTargetMenuHaveNewState.Add(OnSetMenuNewShowState,1000);
        GlobalEvent.SetOnSaleMenu.Add(SetOnSaleFoodInfo,1000);
        GameController.Instance.onRefreshChefIncome.Add(RefreshIncome,1000);
        GameController.Instance.onGameCookingOrderCountRefresh.Add(RefreshOrderCount, 1000);
        UserController.Instance.onUnlockCookbookType.Add(FirstUnLock,1000);
        UserController.Instance.onUserInfoUpdate.Add(CheckCanUpgrade,1000);
        GlobalEvent.ChangeGameMode.Add(OnGameStateEnter, 1000);
        gameObject.SetActive(false);
        Init();
        AllFoodItemList.Add(this);
    }
    private void OnDestroy()
    {
        m_KitchenBtn.button.onClick.RemoveListener(OnKitchenBtnClick);
        GlobalEvent.SetTargetMenuHaveNewState.Remove(OnSetMenuNewShowState);
        GlobalEvent.SetOnSaleMenu.Remove(SetOnSaleFoodInfo);
        GameController.Instance.onRefreshChefIncome.Remove(RefreshIncome);
        GameController.Instance.onGameCookingOrderCountRefresh.Remove(RefreshOrderCount);
        UserController.Instance?.onUnlockCookbookType.Remove(FirstUnLock);
        UserController.Instance?.onUserInfoUpdate.Remove(CheckCanUpgrade);
        GlobalEvent.ChangeGameMode.Remove(OnGameStateEnter);
        AllFoodItemList.Remove(this);
    }
    private void Init()
    {
        bool isUnlock = UserController.Instance.CheckCookbookTypeIsUnlock(m_CustomCookType);
        var menu = UserController.Instance.GetOnsaleMenuInfo(m_CustomCookType);
        m_OrderAddTips.gameObject.SetActive(false);
        if (isUnlock)
        {
            if (menu==null)
            {
                UnlockItem();
            }
            else
            {
                SetOnSaleFoodInfo(menu);
            }
        }
        CheckCanUpgrade();
        // The order badge starts from the restaurant's current count. A count above the stored
        // orderCount also shows the add tip.
        RefreshOrderCount(m_CustomCookType, GameDirector.Instance.restaurant.orderSpawmer.GetOrderCountByType(m_CustomCookType));
    }
    private void OnGameStateEnter(GameStateId gameState)
    {
        if (gameState==GameStateId.Restaurant)
        {
            Init();
        }
    }
    public void LoadMenu(MenuInfo info)
    {
        _currentMenu = info;
        "加载菜谱招牌".CLog();
        m_FoodIcon.sprite = _currentMenu.recipeIconSprite;
        _currentMenu.SetStarLevel(StarLevelRoot);
        m_FoodPrice.text = ("{0}" + _currentMenu.qualityPrice.ToString()+"/单").IconFormat(IconIndex.金币);

        // Every slot subscribes to onRefreshChefIncome, so this emit makes all of them, this one
        // included, recompute their income text.
        GameController.Instance.onRefreshChefIncome.Emit();
    }
    public bool IsSameMenuInfo(MenuInfo menuInfo)
    {
        if (_currentMenu == null)
            return false;
        if (menuInfo == null)
            return false;
        return _currentMenu.id == menuInfo.id;
    }
    void OnKitchenBtnClick()
    {
        if (_currentMenu != null)
        {
            GameController.Instance.OpenPanel<UIKitchenAreaPanel>()
                          .LoadPanelInfo(m_CustomCookType);
        }
        else
        {
            GameController.Instance.OpenPanel<UIOnSaleFoodListPanel>()
                         .LoadMenuList(UserController.Instance.GetCanSaleCoobooksByType(m_CustomCookType),m_CustomCookType);
        }
    }
    private void OnSetMenuNewShowState(CookbookType type, bool state)
    {
        if (m_CustomCookType == type)
        {
            m_haveNew.gameObject.SetActive(state);
        }
    }
    public void RefreshIncome()
    {
        m_Income.text = "收益:{0}".IconFormat(IconIndex.金币) + UserController.Instance.GetOneTeamIncomePerMin(m_CustomCookType)+"/分";
        int bestIncomeType =UserController.Instance.CheckCurrentBastIncome();
        // Only the slot whose type, cast to int, equals CheckCurrentBastIncome's result shows the
        // best-income mark.
        m_BestIncome.gameObject.SetActive(bestIncomeType==(int)m_CustomCookType);
    }
    private void RefreshOrderCount(CookbookType cookbookType, int count)
    {
        if (m_CustomCookType==cookbookType)
        {
            // The add tip appears only when the count rises, e.g. from 2 to 3. Any update, a drop
            // included, fades it out after 1 s and punches the counter.
            if (orderCount<count)
            {
                m_OrderAddTips.gameObject.SetActive(true);
                m_OrderAddTips.alpha = 1f;
            }
            orderCount = count;
            DOVirtual.DelayedCall(1, () =>
            {
                m_OrderAddTips.DOFade(0,0.3f).onComplete = () => {
                    m_OrderAddTips.gameObject.SetActive(false);
                };
            });
            m_CookOrder.transform.DOPunchScale(Vector3.one * 0.3f, 0.3f).onComplete = () =>
             {
                 m_CookOrder.transform.localScale = Vector3.one;
             };
            m_CookOrder.text = MenuInfo.GetFoodPlace(cookbookType)+"区:"+ count.ToString().ColorFormat(Color.red)+"单";
        }
    }
    private void SetOnSaleFoodInfo(MenuInfo menuInfo)
    {
        CheckHaveNew();
        // SetOnSaleMenu reaches every slot, so only the slot for the menu's type loads it. Every
        // slot still refreshes its new and upgrade marks.
        if (menuInfo!=null && m_CustomCookType == menuInfo.cookbookType)
        {
            gameObject.SetActive(true);
            m_NullTips.gameObject.SetActive(false);
            m_menuInfoRoot.SetActive(true);
            LoadMenu(menuInfo);
        }
        CheckCanUpgrade();
    }
    private void CheckHaveNew()
    {
        bool haveNew = UserController.Instance.GetOnSaleCookbookTypeHaveNew(m_CustomCookType);
        m_haveNew.gameObject.SetActive(haveNew);
        if (haveNew)
        {
            if (isShakeing) return;
            // Pops the badge in from scale 0, then shakes it every 1.5 s until CheckHaveNew finds
            // nothing new and cancels all invokes.
            m_haveNew.transform.DOScale(1, 0.3f).From(0).SetEase(Ease.OutBack).onComplete = () =>
            {
                InvokeRepeating(nameof(ShakeNewIcon), 0, 1.5f);
            }; 
        }
        else
        {
            isShakeing = false;
            CancelInvoke();
        }
    }
    private void ShakeNewIcon()
    {
        isShakeing = true;
        m_haveNew.transform.DOPunchScale(Vector3.one * 0.3f, 0.4f).onComplete = () =>
        {
            m_haveNew.transform.localScale = Vector3.one;
        };
    }
    private void UnlockItem(bool isFirst=false)
    {
        gameObject.SetActive(true);
        // Only a fresh unlock animates the slot scaling up from 0 to its current scale.
        if (isFirst)
          transform.DOScale(transform.localScale, 0.3f).From(0).SetEase(Ease.OutBack);
        CheckHaveNew();
        m_menuInfoRoot.SetActive(false);

        // With no menu loaded, the price text serves as the add-dish prompt.
        m_FoodPrice.text = "添加菜品";
    }
    void FirstUnLock(CookbookType type)
    {
        if (type==m_CustomCookType)
        {
            UnlockItem(true);
        }
    }
    /// <summary>
    /// The optional info lets this method serve as the onUserInfoUpdate handler and also be called
    /// without arguments.
    /// </summary>
    void CheckCanUpgrade(TemplateUserInfo info=null)
    {
        // While no menu is loaded, the mark is left as it is. At max level it is hidden; otherwise
        // it follows whether CanConsumeChips accepts StudyCost.
        if (_currentMenu==null)
        {
            return;
        }
        if (_currentMenu.IsMaxLevel)
        {
            m_canUpgrade.SetActive(false);
            return;
        }
        var isActiveCanUp = UserController.Instance.CanConsumeChips(_currentMenu.StudyCost, false);
        if (isActiveCanUp && !m_canUpgrade.activeSelf)
        {
            m_canUpgrade.SetActive(true);
        }else if (!isActiveCanUp && m_canUpgrade)
        {
            m_canUpgrade.SetActive(false);
        }
    }
}
