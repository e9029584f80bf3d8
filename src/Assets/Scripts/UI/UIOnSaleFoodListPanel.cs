/*
 * Lists the menus of one cookbook type as cloned items and marks the one currently on sale. A
 * caller opens the panel and calls LoadMenuList, which clones a template item for each menu and
 * parks the template in a hidden container. It then compares each item's menu id with the on-sale
 * id from UserController. Each item gets SetItemBtnToggle as its callback, so one selection
 * re-marks the whole list. When the view closes, the items are released, a global event clears the
 * type's new flag and UserController refreshes it.
 */
using System.Collections.Generic;
using JalriDor.ScriptTables;
using DORLABEX.Util;
using UnityEngine;
using UnityEngine.UI;
using DORLABEX.UI;
using TMPro;

namespace ChefOfJalriDor.UI
{
    //对应图片路径 -- >
    //菜谱面板
    //UI_prefabs/UIPanelParent/UIFoodListPanel
    [DisallowMultipleComponent]
    public class UIOnSaleFoodListPanel : DORLABEX.View.ViewScriptBase
    {
        private const string TAG = "UIOnSaleFoodListPanel";

        #region 引用并缓存下面的组件

        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refButton_Close;
        public DORLABEX.UI.UIButtonProxy refButton_Close { get { return this._refButton_Close; } }

        [SerializeField] protected RectTransform _refContent;
        public RectTransform refContent { get { return _refContent; } }

        [SerializeField] protected RectTransform _refCookBookItem;
        public RectTransform refCookBookItem { get { return _refCookBookItem; } }

        [SerializeField] protected ScrollRect _refFoodListView;
        public ScrollRect refFoodListView { get { return this._refFoodListView; } }

        [SerializeField] protected RectTransform _refListTemplate;
        public RectTransform refListTemplate { get { return _refListTemplate; } }

        #endregion

        private void AddEvent()
        {
        }

        private void RemoveEvent()
        {
        }

        public override void ViewWillClose()
        {
            base.ViewWillClose();
            OnCloseBtnClick();
        }


        private CookBookItem _itemTemplate;

        private List<CookBookItem> _currentItemList = new List<CookBookItem>();

        private MenuInfo _currentOnSaleMenu;

        /// <summary>
        /// Stays -1 when nothing of this type is on sale, so, unless a menu id is -1, no item
        /// matches and every item shows its sale button.
        /// </summary>
        private int _currentOnSaleId = -1;


        private CookbookType _currentType;
        private void Init()
        {
            _itemTemplate = refCookBookItem.GetComponent<CookBookItem>();
            // The container the template is moved into is hidden, so the template never shows as a
            // list entry.
            refListTemplate.gameObject.SetActive(false);
            AddEvent();
        }

        public void LoadMenuList(List<MenuInfo> menuList, CookbookType type)
        {
            // Init runs at the start of every load, before the template is looked up and cloned.
            Init();
            _currentType = type;

            _currentOnSaleMenu = MBSingleton<JalriDor.Controllers.UserController>.Instance.GetOnsaleMenuInfo(type);

            // Runs from the last menu to the first and appends each clone, so menus A, B, C appear
            // as C, B, A.
            for (int i = menuList.Count - 1; i >= 0; i--)
            {
                var _clone = Instantiate(_itemTemplate, refContent);
                _clone.LoadItemInfo(menuList[i], SetItemBtnToggle);
                _currentItemList.Add(_clone);
            }


            // Moved only after the loop, so the clones are made from it while it still sits in its
            // first place.
            _itemTemplate.transform.SetParent(refListTemplate);

            if (_currentOnSaleMenu != null)
            {
                _currentOnSaleId = _currentOnSaleMenu.id;
            }

            SetItemBtnToggle(_currentOnSaleId);

        }


        /// <summary>
        /// Items whose menu id matches hide the sale button and show the on-sale label; every other
        /// item shows the button and hides the label.
        /// </summary>
        private void SetItemBtnToggle(int menuId)
        {
            foreach (var _item in _currentItemList)
            {
                _item.m_onSaleBtn.gameObject.SetActive(!(_item._currentMenu.id == menuId));
                _item.m_OnSaleLabel.gameObject.SetActive(_item._currentMenu.id == menuId);

            }
        }

        /// <summary>
        /// Called from ViewWillClose; this class hooks no listener to the close button.
        /// </summary>
        private void OnCloseBtnClick()
        {
            foreach (var _item in _currentItemList)
            {
                _item.Release();
            }

            GlobalEvent.SetTargetMenuHaveNewState.Emit(_currentType, false);
            MBSingleton<JalriDor.Controllers.UserController>.Instance.RefreshAllReadyMenuNewState(_currentType);
            RemoveEvent();
        }


        /// <summary>
        /// Linear scan that returns the first item with the same menu id, or null when none matches
        /// or the list is empty.
        /// </summary>
        public CookBookItem GetItemByMenuInfo(MenuInfo menuInfo)
        {
            CookBookItem currentCookBookItem = null;
            for (int i = 0; i < this._currentItemList.Count; i++)
            {
                if (this._currentItemList[i]._currentMenu.id == menuInfo.id)
                {
                    currentCookBookItem = this._currentItemList[i];
                    break;
                }
            }
            return currentCookBookItem;
        }
    }
}
