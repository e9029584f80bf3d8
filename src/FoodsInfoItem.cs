/*
 * Shows one seafood handbook entry: the icon, name and habit text when it is unlocked, otherwise
 * the icon tinted with m_shadowColor and fixed placeholder texts.
 */
using JalriDor.Controllers;
using JalriDor.ScriptTables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FoodsInfoItem : MonoBehaviour
{
    public Image m_foodsIcon;
    public TextMeshProUGUI m_foodsName;
    public TextMeshProUGUI m_Desc;

    /// <summary>
    /// Tint applied to the icon of locked entries.
    /// </summary>
    public Color m_shadowColor;

    public void LoadInfo(HandBookInfo info)
    {
        m_foodsIcon.sprite = info.foodsSprite;

        if (!info.isUnlock)
        {
            m_foodsIcon.color = m_shadowColor;
        }

        m_foodsName.text = info.isUnlock ? info.nickname:"未发现";
        m_Desc.text = info.isUnlock ? info.habitDesc:"这个海物很神秘，还不清楚它的习性哦";
    }
}
