/*
 * Shows one menu entry as an icon. Initialize copies the recipe sprite, shows the tag object only
 * when the entry's status is AlreadyOwned, and activates the item. The button handler later opens
 * the new-cookbook panel with that same stored entry.
 */
using ChefOfJalriDor.UI;
using DORLABEX.Util;
using JalriDor.DataTemplates;
using JalriDor.Games;
using JalriDor.ScriptTables;
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.UIs
{
    public class NewMenuIconItem : MonoBehaviour
    {
        [Header("图标Image")]
        public Image imageIcon;
        [Header("新菜标识")]
        public GameObject newCookTag;
        MenuInfo menuInfo;
        public void Initialize(MenuInfo menuInfo)
        {
            this.menuInfo = menuInfo;
            imageIcon.sprite = menuInfo.recipeIconSprite;
            if (menuInfo.status == CookbookStatus.AlreadyOwned)
            {
                newCookTag.SetActive(true);
            }
            else
            {
                newCookTag.SetActive(false);
            }
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Relies on Initialize having stored menuInfo first; before that, LoadFoodInfo would
        /// receive null.
        /// </summary>
        public void OnButton_EnterCatchSea()
        {
            UINewCookBookWindowPanel newCookBook = GameDirector.Instance.OpenPanel<UINewCookBookWindowPanel>();
            newCookBook.LoadFoodInfo(menuInfo);
        }
    }
}
