/*
 * Drives one recipe card in the handbook panel. LoadInfo stores the recipe and the id of the
 * recipe currently on sale, then fills the icon, name and price. CheckState then derives an
 * ItemState from the recipe status, and SwitchState sets the badges, the button label, the button
 * sprite from UIHandBookConf and the action the button will run. A click runs that action, which
 * opens either the research panel or the on-sale panel, and then closes UIFoodHandBookPanel.
 * Release removes the click listener that LoadInfo adds.
 */
using ChefOfJalriDor.UI;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Games;
using JalriDor.ScriptTables;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 菜谱Item子物体
/// </summary>
public class HandBookItem : MonoBehaviour
{
    public Image m_foodIcon;
    public TextMeshProUGUI m_foodName;
    public TextMeshProUGUI m_foodPrice;
    public Transform m_startLevelRoot;
    public Image m_IsNew;
    public Image m_OnSale;
    public Image m_WaitStudy;

    public DORLABEX.UI.UIButtonProxy m_ConfirmBtn;

    public int Id { get => _currentInfo.id; }
    /// <summary>
    /// Id of the on-sale recipe passed in by the owner; it is compared with this card's id to show
    /// the on-sale badge.
    /// </summary>
    int _currentOnSale;

    TextMeshProUGUI _buttonLabel;
    MenuInfo _currentInfo;
    /// <summary>
    /// Set by the Enter*State methods; only OnStudy or OnUpgrade is assigned here.
    /// </summary>
    Action _buttonAction;
    PanelConfig.UIHandBookConf _conf;

    public enum ItemState
    {
        IsNew,
        WaitStudy,//待研究
        MaxLv,
        Other//待升级
    }

    ItemState _currentState = ItemState.Other;
    bool _isOnSale;
    /// <summary>
    /// 加载菜谱信息
    /// </summary>
    /// <param name="info"></param>
    /// <param name="onSaleId">现有上架菜谱id</param>
    public void LoadInfo(MenuInfo info,int onSaleId)
    {
        _currentOnSale = onSaleId;
        _currentInfo = info;
        _conf = DORLABEX.Util.MBSingleton<JalriDor.Managers.DataManager>
            .Instance.m_PanelConfig.m_UIHandBookConf;
        _buttonLabel = m_ConfirmBtn.GetComponentInChildren<TextMeshProUGUI>();
        m_foodIcon.sprite = info.recipeIconSprite;
        m_foodName.text = info.recipeName;
        m_foodPrice.text = "售价：" + info.qualityPrice.ToString();
        CheckState();
        // Unresearched recipes get no star display.
        if(_currentState != ItemState.WaitStudy)
            info.SetStarLevel(m_startLevelRoot);
        m_ConfirmBtn.button.onClick.AddListener(OnConfirmBtnClick);    
    }

    /// <summary>
    /// Checks run in priority order: an owned but unresearched recipe is WaitStudy, a learned
    /// recipe still flagged new is IsNew, a max-level recipe is MaxLv, and anything else is Other.
    /// Example: status AlreadyLearned with isNew true gives IsNew even when IsMaxLevel is also
    /// true.
    /// </summary>
    void CheckState()
    {
        if (_currentInfo.status == CookbookStatus.AlreadyOwned)
            _currentState = ItemState.WaitStudy;
        else if (_currentInfo.status == CookbookStatus.AlreadyLearned && _currentInfo.isNew)
            _currentState = ItemState.IsNew;
        else if(_currentState != ItemState.IsNew && _currentInfo.IsMaxLevel)
            _currentState = ItemState.MaxLv;
        else _currentState = ItemState.Other;
        _isOnSale = _currentInfo.id == _currentOnSale;
        SwitchState(_currentState);
    }

    /// <summary>
    /// The badges read the fields set by CheckState, not the argument.
    /// </summary>
    void SwitchState(ItemState state)
    {
        m_IsNew.gameObject.SetActive(_currentState == ItemState.IsNew);
        m_OnSale.gameObject.SetActive(_isOnSale);
        m_WaitStudy.gameObject.SetActive(_currentState == ItemState.WaitStudy);

        switch (state)
        {
            case ItemState.IsNew:EnterIsNewState();break;
            case ItemState.WaitStudy:EnterWaitStudyState();break;
            case ItemState.MaxLv:EnterMaxLvState();break;
            case ItemState.Other:EnterOtherState();break;
        }

        // Runs after the switch, so a max-level recipe ends with the preview label, sprite and
        // action whatever state it was given.
        if (_currentInfo.IsMaxLevel)
            EnterMaxLvState();

    }

    void EnterIsNewState()
    {
        _buttonLabel.text = "升级";
        m_ConfirmBtn.button.image.sprite = _conf.UpgradeSp;
        _buttonAction = OnUpgrade;
    }

    void EnterWaitStudyState()
    {
        _buttonLabel.text = "研究";
        m_ConfirmBtn.button.image.sprite = _conf.StudySp;
        _buttonAction = OnStudy;
    }

    void EnterMaxLvState()
    {
        _buttonLabel.text = "查看";
        m_ConfirmBtn.button.image.sprite = _conf.PreviewSp;
        // The preview still opens the upgrade panel; only the label and sprite differ from Other.
        _buttonAction = OnUpgrade;
    }

    void EnterOtherState()
    {
        _buttonLabel.text = "升级";
        m_ConfirmBtn.button.image.sprite = _conf.UpgradeSp;
        _buttonAction = OnUpgrade;
    }

    public void Release()
    {
        m_ConfirmBtn.button.onClick.RemoveListener(OnConfirmBtnClick);
    }

    private void OnConfirmBtnClick()
    {
        // LoadInfo always reaches a state entry through CheckState, so an action is set before any
        // click.
        _buttonAction?.Invoke();
        DORLABEX.Util.MBSingleton<GameDirector>.Instance.ClosePanel<UIFoodHandBookPanel>(null);
    }


    void OnStudy()
    {
        "研究菜谱".CLog(Color.yellow);
        DORLABEX.Util.MBSingleton<GameDirector>.Instance.OpenPanel<UINewCookBookWindowPanel>(null, false,UILevelSettle.UILevel.Common).LoadFoodInfo(_currentInfo);
    }

    void OnUpgrade()
    {
        "升级菜谱".CLog(Color.yellow);

        // Also passes the recipe's cookbook type and the on-sale flag computed in CheckState.
        DORLABEX.Util.MBSingleton<GameDirector>.Instance.OpenPanel<UIOnSaleFoodPanel>(null,false,UILevelSettle.UILevel.Common).
            LoadOnSaleFoodInfo(_currentInfo,_currentInfo.cookbookType,_isOnSale);
    }
}
