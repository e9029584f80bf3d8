/*
 * Builds a handbook panel with two scrollable lists: one group for each CookbookType value under
 * the menu content, and one for each SeafoodType value under the food content. On load it wires
 * the two tab buttons, hides the template holder, instantiates the groups, and shows the menu
 * list. One frame later it scrolls toward the group that holds the last cookbook returned as
 * already owned. Tab clicks swap which content the ScrollRect drives and which tab button is
 * disabled and drawn on top. The listeners added on load are removed when the view closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DORLABEX.UI;
using DORLABEX.Util;
using DORLABEX.View;
using UnityEngine;
using UnityEngine.UI;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Managers;
using JalriDor.ScriptTables;

namespace ChefOfJalriDor.UI
{
    [DisallowMultipleComponent]
    public class UIFoodHandBookPanel : ViewScriptBase
    {
        private const string TAG = "UIFoodHandBookPanel";

        /// <summary>
        /// Filled by ObjInit with every value of its enum and read by LoadPanelList, so ObjInit has
        /// to run first.
        /// </summary>
        private Array menuTypeArr;
        private Array foodsTypeArr;

        private List<MenuTypeGroup> _menuGroupList = new List<MenuTypeGroup>();
        private List<FoodsTypeGroup> _foodsGroupList = new List<FoodsTypeGroup>();

        /// <summary>
        /// Set by SetViewLocation one frame after load. Until then it is 0, so an earlier
        /// GetNewItem call searches for id 0.
        /// </summary>
        private int _newMenuId;

        /// <summary>
        /// The order matters: the enum arrays must be filled before the groups are built, and the
        /// groups must exist before the scroll coroutine searches them.
        /// </summary>
        public override void ViewDidLoad()
        {
            AddEvent();

            ObjInit();

            LoadPanelList();

            SwitchViewContent(true);


            // Runs as a coroutine so the scroll target is worked out a frame after the groups
            // above are created.
            this.StartCoroutine(SetViewLocation());
        }



        public override void ViewWillClose()
        {
            RemoveEvent();
        }

        private void AddEvent()
        {
            refBtn_MenuView.button.onClick.AddListener(OnMenuViewBtnClick);
            refBtn_FoodsView.button.onClick.AddListener(OnFoodsViewBtnClick);
        }

        private void RemoveEvent()
        {
            refBtn_MenuView.button.onClick.RemoveListener(OnMenuViewBtnClick);
            refBtn_FoodsView.button.onClick.RemoveListener(OnFoodsViewBtnClick);
        }

        private void ObjInit()
        {
            refTemplate.gameObject.SetActive(false);
            menuTypeArr = Enum.GetValues(typeof(CookbookType));

            foodsTypeArr = Enum.GetValues(typeof(SeafoodType));
        }

        /// <summary>
        /// Linear search through the items of every menu group. Returns the first item whose Id
        /// matches _newMenuId, or null if none matches.
        /// </summary>
        public HandBookItem GetNewItem()
        {
            foreach(var group in _menuGroupList)
            {
                foreach(var menu in group._itemList)
                {
                    if (menu.Id == _newMenuId)
                        return menu;
                }
            }
            return null;
        }

        IEnumerator SetViewLocation()
        {
            yield return 1;//等待一帧
            var menuList = UserController.Instance.GetCookbooksByStatus(CookbookStatus.AlreadyOwned);
            // With no owned cookbooks, newMenu stays a default MenuInfo and _newMenuId keeps its
            // old value.
            MenuInfo newMenu = new MenuInfo();
            if (menuList.Count > 0)
            {
                newMenu = menuList[menuList.Count - 1];
                _newMenuId = newMenu.id;
            }
            float posOffset = DataManager.Instance.m_PanelConfig.m_UIHandBookConf.LocationOffset;
            // This index picks the scroll target below. On a vertical ScrollRect, 1 is the top and
            // 0 is the bottom.
            var cookBookTypeIndex = MenuInfo.InvertTypeIndex(newMenu.cookbookType);
            float targetPos = 1;

            // The new cookbook's group is counted in rows of three items, rounded up, with a
            // minimum of 1. For example, 7 infos gives 7/3 = 2 plus 1 for the remainder, so 3
            // rows. An empty group gives 0, which is raised to 1.
            int specializeChangeAmount = 1;

            foreach (var group in _menuGroupList)
            {
                if (group.currentType == newMenu.cookbookType)
                {
                    specializeChangeAmount = group.infos.Count % 3 == 0 ? group.infos.Count / 3 : group.infos.Count / 3 + 1;
                    specializeChangeAmount = Mathf.Max(1, specializeChangeAmount);
                    break;
                }
            }

            if (cookBookTypeIndex < 0)
            {
                targetPos = 1;
            }
            else if (cookBookTypeIndex == 1)
            {
                targetPos = 0;
            }
            else
            {
                // Spaces the groups evenly. For example, with 4 groups and index 2 the target is
                // 1/4 × 1 = 0.25. Index 3 first gets 0.5, then either the configured offset is
                // added when its group spans more than one row, or the target is set to the top.
                targetPos = 1f / _menuGroupList.Count * (cookBookTypeIndex - 1);
                if (cookBookTypeIndex == 3)
                {
                    if (specializeChangeAmount > 1)
                    {
                        targetPos += posOffset;
                    }
                    else
                    {
                        targetPos = 1;
                    }
                }
            }

            // A DOTween animation of the ScrollRect to targetPos over one second.
            refView_HandBook.DOVerticalNormalizedPos(targetPos, 1);
        }

        #region LoadView

        public void LoadPanelList()
        {
            // Parks the template under refTemplate, which ObjInit deactivated, so the template
            // stays hidden while its clones live under the visible content.
            refMenuTypeGroup.SetParent(refTemplate);

            for (var i = 0; i < menuTypeArr.Length; i++)
            {
                var menuGroup = Instantiate(refMenuTypeGroup, refContent_Menu).GetComponent<MenuTypeGroup>();
                // Each clone is told which enum value it represents, in enum declaration order.
                menuGroup.Init((CookbookType)menuTypeArr.GetValue(i));
                this._menuGroupList.Add(menuGroup);
            }

            refFoodsTypeGroup.SetParent(refTemplate);

            for(var i = 0; i < foodsTypeArr.Length; i++)
            {
                var foodsGroup = Instantiate(refFoodsTypeGroup, refContent_Food).GetComponent<FoodsTypeGroup>();
                foodsGroup.Init((SeafoodType)foodsTypeArr.GetValue(i));
                this._foodsGroupList.Add(foodsGroup);
            }
        }

        #endregion

        /// <summary>
        /// The ScrollRect scrolls only the assigned content, so the content is swapped along with
        /// the active state. Otherwise dragging would move the hidden list.
        /// </summary>
        private void SwitchViewContent(bool isMenu)
        {
            refView_HandBook.content = isMenu ? refContent_Menu : refContent_Food;

            refContent_Menu.gameObject.SetActive(isMenu);
            refContent_Food.gameObject.SetActive(!isMenu);

            SetToggleButton(isMenu);
        }

        #region EventFun

        private void OnMenuViewBtnClick()
        {
            SwitchViewContent(true);
        }

        private void OnFoodsViewBtnClick()
        {
            SwitchViewContent(false);
        }

        /// <summary>
        /// The selected tab is made non-interactive and moved to last sibling so it draws on top.
        /// The other tab has dontInteract undone and moves to first sibling.
        /// </summary>
        private void SetToggleButton(bool isMenu)
        {
            if (isMenu)
            {
                refBtn_MenuView.individControl.dontInteract.Do();
                refBtn_MenuView.transform.SetAsLastSibling();
                refBtn_FoodsView.individControl.dontInteract.UndoAll();
                refBtn_FoodsView.transform.SetAsFirstSibling();
            }
            else
            {
                refBtn_FoodsView.individControl.dontInteract.Do();
                refBtn_FoodsView.transform.SetAsLastSibling();
                refBtn_MenuView.individControl.dontInteract.UndoAll();
                refBtn_MenuView.transform.SetAsFirstSibling();
            }
            ExtentionFun.CLog("切换至" + (isMenu ? "美食" : "食材"), null);
        }

        #endregion

        #region SerializeField Property
        public DORLABEX.UI.UIButtonProxy refBtn_FoodsView { get { return _refBtn_FoodsView; } }
        [SerializeField]
        protected DORLABEX.UI.UIButtonProxy _refBtn_FoodsView;

        public DORLABEX.UI.UIButtonProxy refBtn_MenuView { get { return _refBtn_MenuView; } }
        [SerializeField]
        protected DORLABEX.UI.UIButtonProxy _refBtn_MenuView;

        public DORLABEX.UI.UIButtonProxy refButton_Close { get { return _refButton_Close; } }
        [SerializeField]
        protected DORLABEX.UI.UIButtonProxy _refButton_Close;

        public RectTransform refContent_Food { get { return _refContent_Food; } }
        [SerializeField]
        protected RectTransform _refContent_Food;

        public RectTransform refContent_Menu { get { return _refContent_Menu; } }
        [SerializeField]
        protected RectTransform _refContent_Menu;

        public RectTransform refFoodsTypeGroup { get { return _refFoodsTypeGroup; } }
        [SerializeField]
        protected RectTransform _refFoodsTypeGroup;

        public RectTransform refMenuTypeGroup { get { return _refMenuTypeGroup; } }
        [SerializeField]
        protected RectTransform _refMenuTypeGroup;

        public RectTransform refTemplate { get { return _refTemplate; } }
        [SerializeField]
        protected RectTransform _refTemplate;

        public UnityEngine.UI.ScrollRect refView_HandBook { get { return _refView_HandBook; } }
        [SerializeField]
        protected UnityEngine.UI.ScrollRect _refView_HandBook;

        #endregion

    }
}
