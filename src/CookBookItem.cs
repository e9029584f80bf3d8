/*
 * Fills one recipe entry in a list from a MenuInfo and puts that recipe on sale when its button is
 * pressed. LoadItemInfo must run first: it wires the button through Init, then stores the menu and
 * the callback that the click handler reads later. A click hides the new marker and asks
 * UserController to set the recipe on sale. It then passes the recipe id to the stored callback
 * and shows a toast whose text depends on whether an existing on-sale recipe was replaced.
 */
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.ScriptTables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static UILevelSettle;

//菜谱（解锁菜谱那种）
public class CookBookItem : MonoBehaviour
{
    public Image m_foodIcon;
    public Image m_newIcon;
    public Transform m_startLevelRoot;
    public TextMeshProUGUI m_foodName;
    public TextMeshProUGUI m_difficult;//难度
    public TextMeshProUGUI m_Price;
    public TextMeshProUGUI m_OnSaleLabel;
    public DORLABEX.UI.UIButtonProxy m_onSaleBtn;

    public MenuInfo _currentMenu { get; set; }
    /// <summary>
    /// Callback supplied by the owning list; it receives the id of the recipe just put on sale.
    /// </summary>
    private System.Action<int> toggleCon;

    private void Init()
    {
        AddEvent();
    }

    /// <summary>
    /// Undoes the listener that LoadItemInfo adds through Init.
    /// </summary>
    public void Release()
    {
        RemoveEvent();
    }

    public void AddEvent()
    {
        m_onSaleBtn.button.onClick.AddListener(OnOnSaleBtnClick);
    }

    public void RemoveEvent()
    {
        m_onSaleBtn.button.onClick.RemoveListener(OnOnSaleBtnClick);
    }

    public void LoadItemInfo(MenuInfo menuInfo, System.Action<int> toggleBtn)
    {
        Init();
        _currentMenu = menuInfo;
        toggleCon = toggleBtn;
        //加载图标
        m_foodIcon.sprite = _currentMenu.recipeIconSprite;
        //判断是不是新获得菜谱
        m_newIcon.enabled = _currentMenu.isNew;

        // MenuInfo builds the star display itself under the given root transform.
        _currentMenu.SetStarLevel(m_startLevelRoot);

        //加载文字
        m_foodName.text = _currentMenu.recipeName;

        m_difficult.text = "难度：" + _currentMenu.difficultyShow.ToString();
        m_Price.text = "售价：" + _currentMenu.qualityPrice.ToString();
    }

    void OnOnSaleBtnClick()
    {
        m_newIcon.enabled = false;

        // True when SetCookbookOnsale reports that a recipe already on sale was replaced; this
        // picks the toast text below.
        bool IsReplaced =  UserController.Instance.SetCookbookOnsale(_currentMenu);

        toggleCon.Invoke(_currentMenu.id);
        DORLABEX.Util.MBSingleton<JalriDor.Games.GameDirector>.Instance.OpenPanel<ChefOfJalriDor.UI.UITipsPanel>(null, false,UILevelSettle.UILevel.Toast).Init(IsReplaced ? "替换成功":"上架成功");
    }
}
