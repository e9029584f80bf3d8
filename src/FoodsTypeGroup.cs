/*
 * Builds the list of handbook entries for one seafood type. Init stores the type, fetches that
 * type's HandBookInfo list from UserController and moves the template under a hidden root so it is
 * not shown as an entry. It then sets the title from the type's place name and calls Refresh.
 */
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.ScriptTables;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class FoodsTypeGroup : MonoBehaviour
{
    public TextMeshProUGUI m_Title;
    public Transform m_ItemListRoot;
    public Transform m_TemplateRoot;
    public FoodsInfoItem m_ItemTemplate;
    List<FoodsInfoItem> _itemList = new List<FoodsInfoItem>();

    List<HandBookInfo> infos = new List<HandBookInfo>();
    SeafoodType _currentType;
    public void Init(SeafoodType type)
    {
        _currentType = type;

        m_TemplateRoot.gameObject.SetActive(false);
        infos = MBSingleton<UserController>.Instance.GetHandBookInfosByType(_currentType);
        m_ItemTemplate.transform.SetParent(m_TemplateRoot);
        m_Title.text = RawMaterialInfo.GetSeaFoodPlace(_currentType);
        Refresh();
    }

    /// <summary>
    /// Destroys the entries made earlier before cloning the template once per info, so a second
    /// call rebuilds the list rather than appending to it.
    /// </summary>
    public void Refresh()
    {
        foreach (var item in _itemList)
        {
            Destroy(item.gameObject);
        }
        _itemList.Clear();
        for (int i = 0; i < infos.Count; i++)
        {
            var item = Instantiate(m_ItemTemplate, m_ItemListRoot);
            item.LoadInfo(infos[i]);
            _itemList.Add(item);
        }
    }

}
