/*
 * Builds the column of recipe cards for one cookbook type. Init fetches that type's recipes and
 * its on-sale recipe from UserController, hides the template root and sets the title. It then
 * either shows the empty-list hint or calls Refresh, which hands each card the on-sale id. The
 * cards' listeners are released when this object is destroyed.
 */
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.ScriptTables;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// 菜谱菜系类型组
/// </summary>
public class MenuTypeGroup : MonoBehaviour
{
    public TextMeshProUGUI m_Title;
    /// <summary>
    /// 无菜谱提示
    /// </summary>
    public GameObject m_NullTips;
    public Transform m_ItemListRoot;
    public Transform m_TemplateRoot;
    public HandBookItem m_ItemTemplate;
    public CookbookType currentType { get; set; }
    public List<HandBookItem> _itemList = new List<HandBookItem>();
    public List<MenuInfo> infos { get; set; } = new List<MenuInfo>();

    /// <summary>
    /// Stays -1 when no recipe of this type is on sale.
    /// </summary>
    int _currentOnSaleMenuId = -1;
    public void Init(CookbookType type)
    {
        currentType = type;
        m_NullTips.SetActive(false);
        m_TemplateRoot.gameObject.SetActive(false);
        infos = MBSingleton<UserController>.Instance.GetCookbooksByType(currentType);
        m_ItemTemplate.transform.SetParent(m_TemplateRoot);
        m_Title.text = MenuInfo.GetFoodPlace(currentType) + "菜系";
        var onSaleMenu = MBSingleton<UserController>.Instance.GetOnsaleMenuInfo(currentType);
        if (infos.Count > 0)
        {
            if (onSaleMenu != null)
                _currentOnSaleMenuId = onSaleMenu.id;

            Refresh();
        }
        else
        {
            m_NullTips.SetActive(true);
        }
    }

    public void Refresh()
    {
        _itemList.Clear();
        for (int i = 0; i < infos.Count; i++)
        {
            var item = Instantiate(m_ItemTemplate, m_ItemListRoot);
            item.LoadInfo(infos[i],_currentOnSaleMenuId);
            _itemList.Add(item);
        }
    }

    /// <summary>
    /// Removes the click listener that HandBookItem.LoadInfo added to each card.
    /// </summary>
    private void OnDestroy()
    {
        foreach (var item in _itemList)
        {
            item.Release();
        }
    }
}
