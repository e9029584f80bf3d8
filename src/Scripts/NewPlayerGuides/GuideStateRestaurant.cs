/*
 * Runs the restaurant part of the new-player tutorial as a state of the guide state machine. Enter
 * caches the controllers and tables, subscribes to four game events and runs CheckRestaurantGuide
 * at once; each of those events runs it again. CheckRestaurantGuide tries the tutorial steps in a
 * fixed priority order and starts at most one. A step opens an overlay guide window, waits for its
 * target UI, then masks and points at one button; the click callback either starts the next stage
 * coroutine or hides the overlay, clears the guideWindowPanel field, marks the step finished and
 * reports an analytics id. Because a non-null guideWindowPanel blocks new checks, a step's stages
 * run one at a time until the last one clears the field. Exit unsubscribes, hides any overlay and
 * stops the director's coroutines.
 */
namespace JalriDor.NewPlayerGuides
{
    using DORLABEX.Util;
    using JalriDor.Controllers;
    using JalriDor.DataTemplates;
    using JalriDor.Games;
    using JalriDor.Managers;
    using JalriDor.ScriptTables;
    using JalriDor.UIs;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Restaurant state of the guide state machine; Update is empty, so everything here is driven
    /// by the events subscribed in Enter and by the coroutines started on the director.
    /// </summary>
    public class GuideStateRestaurant : Utils.FSM.IState<GuideStateId, GuideDirector>
    {
        #region 其他

        /// <summary>
        /// Set in Enter; hosts every guide coroutine, receives the analytics ids and answers
        /// IsHaveOpenView for the step checks.
        /// </summary>
        private GuideDirector director;
        /// <summary>
        /// Source of the cookbook lists by status and type that decide which step may start.
        /// </summary>
        private UserController user;
        /// <summary>
        /// Records which tutorial steps are finished; ChekGuideStepFinish keeps a finished step
        /// from starting again.
        /// </summary>
        private GuideController guide;
        /// <summary>
        /// Supplies the tip texts shown next to the highlighted buttons, looked up by numeric id.
        /// </summary>
        private GuideDescTable guideDescTable;
        /// <summary>
        /// Its m_isOpenNewPlayerGuide flag switches the whole restaurant tutorial on or off.
        /// </summary>
        private GameSettingConfig settingConfig;

        /// <summary>
        /// Looked up once in Enter; its handbook button is the target of the first stage of both
        /// fishing-rod steps.
        /// </summary>
        private ChefOfJalriDor.UI.UIMainMenuPanel menuPanel;
        /// <summary>
        /// Doubles as the busy flag: while it is non-null, CheckRestaurantGuide starts nothing.
        /// Intermediate stages only Hide it, and the next stage reassigns it, so the field stays
        /// set until a step's last click clears it.
        /// </summary>
        private ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel guideWindowPanel;

        #endregion

        #region 注册事件 与 回调

        /// <summary>
        /// The order details are ignored; a new order only means the ReceiveCustomerOrder step may
        /// now be possible.
        /// </summary>
        private void OnEvent_CustomerPlaceAnOrder(Transform target, FloatingTipsCookIcon.Info info)
        {
            this.CheckRestaurantGuide();
        }

        /// <summary>
        /// The dropped coin is not used here; TryStartCollectGoldCoin fetches a ground coin from
        /// the spawner itself.
        /// </summary>
        private void OnEvent_CustomerDropGoldCoin(GolddenCoin coin)
        {
            this.CheckRestaurantGuide();
        }

        /// <summary>
        /// Any change to the user info can change cookbook statuses, so every step is rechecked.
        /// </summary>
        private void OnEvent_UserInfoUpdate(TemplateUserInfo userInfo)
        {
            this.CheckRestaurantGuide();
        }

        /// <summary>
        /// Tries the steps in priority order and stops at the first one that starts; each TryStart
        /// method returns false when its step is already finished or its preconditions are missing.
        /// Example: FirstToCatchSea finished, one learned cookbook and none on sale, so
        /// TryStartFirstToCatchSea returns false and TryStartSetCookToOnsale starts its chain.
        /// </summary>
        public void CheckRestaurantGuide()
        {
            if (!this.settingConfig.m_isOpenNewPlayerGuide)
            {
                return;
            }

            // A guide chain is still running; starting another would replace the overlay that
            // chain still uses.
            if (this.guideWindowPanel != null)
            {
                return;
            }

            if (TryStartFirstToCatchSea())
            {
                return;
            }

            if (TryStartSetCookToOnsale())
            {
                return;
            }

            if (TryStartReceiveCustomerOrder())
            {
                return;
            }

            // This step needs only to be unfinished with no open view, and every step after it
            // also needs no open view, so none of the later steps can start while this one is
            // unfinished.
            if (TryStartOpenUpgradeChefAndSeaCatcher())
            {
                return;
            }

            if (TryStartCollectGoldCoin())
            {
                return;
            }

            if (TryStartUnlockTable())
            {
                return;
            }

            if (TryStartUpgradeCookbook())
            {
                return;
            }

            // Both this step and FirstToCatchSea need an owned cookbook, and FirstToCatchSea is
            // tried earlier, so this one can only start after FirstToCatchSea is finished.
            if (TryStartSecondToCatchSea())
            {
                return;
            }

            if (TryStartChangeNewCookbook())
            {
                return;
            }
        }

        /// <summary>
        /// An empty or null list is not treated as new cookbooks and triggers no check.
        /// </summary>
        private void OnEvent_RefreshNewCookbook(List<MenuInfo> menuInfos)
        {
            if (menuInfos != null && menuInfos.Count > 0)
            {
                this.CheckRestaurantGuide();
            }
        }

        #endregion

        #region 引导表现

        /// <summary>
        /// Second stage of the OpenUpgradeChefAndSeaCatcher step, started by the click in
        /// RestaurantGuideTryOpenKitchen.
        /// </summary>
        private IEnumerator RestaurantGuideSeaCatcherOpen()
        {
            this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
            this.guideWindowPanel.Initialize();

            ChefOfJalriDor.UI.UIKitchenAreaPanel kitchenAreaPanel = null;
            // Polls once per frame until the kitchen area panel is open; if it never opens, the
            // loop keeps going until Exit stops the director's coroutines.
            while (kitchenAreaPanel == null)
            {
                kitchenAreaPanel = GameDirector.Instance.FindOpenPanel<ChefOfJalriDor.UI.UIKitchenAreaPanel>();
                yield return null;
            }
            // Stops a tap on the overlay from closing the kitchen panel while its upgrade point is
            // highlighted; the continue callback sets it back to true.
            kitchenAreaPanel.closeOnClickOverlay = false;

            yield return new WaitForSeconds(1.1f);

            this.guideWindowPanel.ShowRectMask(kitchenAreaPanel.refGuideUpgradePoint.transform, 480f, 420f);
            // This step ends on the continue button, not on a tap of the highlighted point; only
            // here is the step marked finished and analytics Id15 sent.
            this.guideWindowPanel.ShowContinueButton(() =>
            {
                this.guideWindowPanel.Hide();
                this.guideWindowPanel = null;

                guide.SetGuideFinish(TutorialsProgress.OpenUpgradeChefAndSeaCatcher);

                kitchenAreaPanel.closeOnClickOverlay = true;

                director.Analytics(GuideDirector.AnalyticsId.Id15);
            });
        }

        /// <summary>
        /// First stage of OpenUpgradeChefAndSeaCatcher: points at the kitchen button of a food item
        /// shown in the 3D scene, using tip text 10.
        /// </summary>
        private IEnumerator RestaurantGuideTryOpenKitchen()
        {
            this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
            this.guideWindowPanel.Initialize();

            var foodItemList = FoodItem.AllFoodItemList;
            // Waits frame by frame until at least one FoodItem exists.
            while (foodItemList.Count <= 0)
            {
                foodItemList = FoodItem.AllFoodItemList;
                yield return null;
            }

            var foodItem = default(FoodItem);
            // Takes the first food item whose GameObject is active; inactive items are skipped.
            for (var index = 0; index < foodItemList.Count; index++)
            {
                if (foodItemList[index].gameObject.activeSelf)
                {
                    foodItem = foodItemList[index];
                    break;
                }
            }

            yield return new WaitForSeconds(0.1f);
            this.guideWindowPanel.ShowMaskTipsFingerWith3D(foodItem.m_KitchenBtn, 150f, 150f, this.guideDescTable.GetInfoById(10).decs, () =>
            {
                // The overlay is hidden but the field is left set, so CheckRestaurantGuide stays
                // blocked until the sea catcher stage clears it.
                this.guideWindowPanel.Hide();

                director.Analytics(GuideDirector.AnalyticsId.Id14);

                director.StartCoroutine(RestaurantGuideSeaCatcherOpen());
            });
        }

        /// <summary>
        /// Second stage of FirstToCatchSea, run without a coroutine: it highlights the main menu's
        /// handbook button with tip text 1 and sends Id1 on show and Id2 on click.
        /// </summary>
        private void RestaurantGuideTryOpenUnlockCookBook()
        {
            this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
            this.guideWindowPanel.Initialize();

            this.director.Analytics(GuideDirector.AnalyticsId.Id1);

            this.guideWindowPanel.ShowMaskTipsFinger(this.menuPanel.refBtn_HandBook, 100, 100, this.guideDescTable.GetInfoById(1).decs, () =>
            {
                this.guideWindowPanel.Hide();
                director.Analytics(GuideDirector.AnalyticsId.Id2);
                director.StartCoroutine(this.RestaurantGuideTryUpgradeOnSaleFood());
            });
        }

        /// <summary>
        /// Last stage of FirstToCatchSea: points at the study button of the new cookbook window and
        /// marks the step finished when it is clicked.
        /// </summary>
        private IEnumerator RestaurantGuideUnlockCookBook()
        {
            this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
            this.guideWindowPanel.Initialize();

            // Looked up once, with no polling; the one-second wait below comes after the lookup.
            ChefOfJalriDor.UI.UINewCookBookWindowPanel uINewCook = GameDirector.Instance.FindOpenPanel<ChefOfJalriDor.UI.UINewCookBookWindowPanel>();

            yield return new WaitForSeconds(1f);

            this.guideWindowPanel.ShowRectMask(uINewCook.refBtn_StudyCookBook.transform, 320f, 100f);

            this.guideWindowPanel.ShowFinger(uINewCook.refBtn_StudyCookBook, () =>
            {
                this.guideWindowPanel.Hide();
                this.guideWindowPanel = null;
                guide.SetGuideFinish(TutorialsProgress.FirstToCatchSea);
                director.Analytics(GuideDirector.AnalyticsId.Id4);
            });
        }

        /// <summary>
        /// Third stage of FirstToCatchSea: waits for the newly added handbook item and points at
        /// its confirm button.
        /// </summary>
        private IEnumerator RestaurantGuideTryUpgradeOnSaleFood()
        {
            this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
            this.guideWindowPanel.Initialize();

            ChefOfJalriDor.UI.UIFoodHandBookPanel handBookPanel = GameDirector.Instance.FindOpenPanel<ChefOfJalriDor.UI.UIFoodHandBookPanel>();
            // The handbook view is disabled for the rest of this chain; this coroutine does not
            // re-enable it.
            handBookPanel.refView_HandBook.enabled = false;

            HandBookItem handBookItem = null;
            // GetNewItem is polled each frame until it returns an item.
            while (handBookItem == null)
            {
                handBookItem = handBookPanel.GetNewItem();
                yield return null;
            }

            yield return new WaitForSeconds(1.1f);

            string des = this.guideDescTable.GetInfoById(2).decs;

            // Tip text 2 is used as a format string: its {0} gets the food name of the new item,
            // wrapped by ColorFormat in the restaurant's foodNameColor.
            des = string.Format(des, handBookItem.m_foodName.text.ColorFormat(GameDirector.Instance.restaurant.foodNameColor));

            this.guideWindowPanel.ShowMaskTipsFinger(handBookItem.m_ConfirmBtn, 100F, 50F, des, () =>
            {
                this.guideWindowPanel.Hide();

                director.Analytics(GuideDirector.AnalyticsId.Id3);

                director.StartCoroutine(this.RestaurantGuideUnlockCookBook());
            });
        }

        /// <summary>
        /// Entry of FirstToCatchSea. The full chain is level-up confirm (only if that panel is
        /// open), handbook button, new item confirm, study cookbook button; only the last click
        /// marks the step finished.
        /// </summary>
        private IEnumerator RestaurantGuideFirstToCatchSea()
        {
            ChefOfJalriDor.UI.UIRestaurantLevelUpPanel panel = GameDirector.Instance.FindOpenPanel<ChefOfJalriDor.UI.UIRestaurantLevelUpPanel>();
            // With no level-up panel open, the chain goes straight to the handbook stage, which
            // opens the overlay itself.
            if (panel != null)
            {
                this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
                this.guideWindowPanel.Initialize();

                yield return new WaitForSeconds(1.1f);

                this.guideWindowPanel.ShowRectMask(panel.refBtn_Confirm.transform, 200, 80);

                this.guideWindowPanel.ShowFinger(panel.refBtn_Confirm, () =>
                {
                    this.guideWindowPanel.Hide();
                    RestaurantGuideTryOpenUnlockCookBook();
                });
            }
            else
            {
                RestaurantGuideTryOpenUnlockCookBook();
            }
        }

        /// <summary>
        /// Needs the step to be unfinished and at least one cookbook in AlreadyOwned status. Unlike
        /// most steps it does not check IsHaveOpenView, so it can start while a view such as the
        /// level-up panel is open.
        /// </summary>
        private bool TryStartFirstToCatchSea()
        {
            if (guide.ChekGuideStepFinish(TutorialsProgress.FirstToCatchSea))
            {
                return false;
            }

            if (user.GetCookbooksByStatus(CookbookStatus.AlreadyOwned).Count <= 0)
            {
                return false;
            }

            director.StartCoroutine(RestaurantGuideFirstToCatchSea());

            return true;
        }

        //设置新菜肴到上架
        private bool TryStartSetCookToOnsale()
        {
            if (guide.ChekGuideStepFinish(TutorialsProgress.SetNewCookToOnsale))
            {
                return false;
            }

            if (user.GetCookbooksByStatus(CookbookStatus.AlreadyLearned).Count <= 0)
            {
                return false;
            }

            if (user.GetCookbooksByStatus(CookbookStatus.AlreadyOnSale).Count > 0)
            {
                return false;
            }

            // Captured by both local coroutines; only the first learned cookbook, menuInfos[0], is
            // guided to the sale list.
            var menuInfos = user.GetCookbooksByStatus(CookbookStatus.AlreadyLearned);
            // Second stage: waits for the on-sale list panel and for the list item of
            // menuInfos[0], then points at its on-sale button.
            IEnumerator RestaurantGuideSetCookToOnsale()
            {
                this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
                this.guideWindowPanel.Initialize();

                ChefOfJalriDor.UI.UIOnSaleFoodListPanel onSaleFoodListPanel = null;
                while (onSaleFoodListPanel == null)
                {
                    onSaleFoodListPanel = GameDirector.Instance.FindOpenPanel<ChefOfJalriDor.UI.UIOnSaleFoodListPanel>();
                    yield return null;
                }
                // Disables the food list view while its item is highlighted; the click callback
                // enables it again.
                onSaleFoodListPanel.refFoodListView.enabled = false;

                CookBookItem cookBookItem = null;
                // GetItemByMenuInfo is polled each frame until the item for the first learned
                // cookbook exists.
                while (cookBookItem == null)
                {
                    cookBookItem = onSaleFoodListPanel.GetItemByMenuInfo(menuInfos[0]);
                    yield return null;
                }

                yield return new WaitForSeconds(1.1f);

                this.guideWindowPanel.ShowRectMask(cookBookItem.m_onSaleBtn.transform, 160f, 70f);
                this.guideWindowPanel.ShowFinger(cookBookItem.m_onSaleBtn, () =>
                {
                    this.guideWindowPanel.Hide();
                    this.guideWindowPanel = null;
                    onSaleFoodListPanel.refFoodListView.enabled = true;

                    guide.SetGuideFinish(TutorialsProgress.SetNewCookToOnsale);

                    director.Analytics(GuideDirector.AnalyticsId.Id12);
                });
            }

            // First stage: points at the kitchen button of the food item whose cook type matches
            // the first learned cookbook, using tip text 8.
            IEnumerator RestaurantGuideTryToOnsaleCook()
            {
                this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
                this.guideWindowPanel.Initialize();

                var foodItemList = FoodItem.AllFoodItemList;
                while (foodItemList.Count <= 0)
                {
                    foodItemList = FoodItem.AllFoodItemList;
                    yield return null;
                }

                var foodItem = default(FoodItem);
                for (var index = 0; index < foodItemList.Count; index++)
                {
                    // The match is on cookbookType only, so the first food item of that type is
                    // picked.
                    if (foodItemList[index].m_CustomCookType == menuInfos[0].cookbookType)
                    {
                        foodItem = foodItemList[index];
                        break;
                    }
                }

                yield return new WaitForSeconds(0.1f);
                this.guideWindowPanel.ShowMaskTipsFingerWith3D(foodItem.m_KitchenBtn, 200f, 150f, this.guideDescTable.GetInfoById(8).decs, () =>
                {
                    this.guideWindowPanel.Hide();

                    director.Analytics(GuideDirector.AnalyticsId.Id11);

                    director.StartCoroutine(RestaurantGuideSetCookToOnsale());
                });
            }

            // Only the first stage starts here; its click starts RestaurantGuideSetCookToOnsale.
            director.StartCoroutine(RestaurantGuideTryToOnsaleCook());

            return true;
        }

        //尝试接单
        private bool TryStartReceiveCustomerOrder()
        {
            if (guide.ChekGuideStepFinish(TutorialsProgress.ReceiveCustomerOrder))
            {
                return false;
            }

            if (director.IsHaveOpenView())
            {
                return false;
            }

            Customer customer = GameDirector.Instance.restaurant.customerSpawmer.GetHoldAnOrderCustomer();
            if (customer == null)
            {
                return false;
            }

            FloatingTipsCookIcon cookIcon = customer.GetFloatingTipsCookIcon();
            if (cookIcon == null)
            {
                return false;
            }

            // Unlike the other steps, the overlay opens before returning, so the busy flag is
            // already set when CheckRestaurantGuide returns.
            this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
            this.guideWindowPanel.Initialize();

            // Guides in two taps: a tip with text 9 first, then a finger on the same spot that
            // clicks the icon's button.
            IEnumerator CoShowIcon()
            {
                yield return new WaitForSeconds(0.1f);
                // Turns the icon's world position into the overlay's local space and moves it 60
                // units up. Example: a local point of (100, -200) gives a 60 by 60 mask centred at
                // (100, -140).
                Vector3 position = this.guideWindowPanel.transform.InverseTransformPoint(cookIcon.buttonIcon.transform.position);
                position = position + Vector3.up * 60;
                this.guideWindowPanel.ShowRectMask(position.x, position.y, 60, 60);
                this.guideWindowPanel.ShowTips(position.x, position.y, this.guideDescTable.GetInfoById(9).decs, () =>
                {
                    this.guideWindowPanel.ShowFinger(position.x, position.y, cookIcon.buttonIcon, () =>
                    {
                        this.guideWindowPanel.Hide();
                        this.guideWindowPanel = null;

                        guide.SetGuideFinish(TutorialsProgress.ReceiveCustomerOrder);

                        director.Analytics(GuideDirector.AnalyticsId.Id13);

                        // Rechecks at once so that the next pending step can start without waiting
                        // for another event; this is the only step that does so.
                        CheckRestaurantGuide();
                    });
                });
            }

            director.StartCoroutine(CoShowIcon());

            return true;
        }

        //开启海竿和厨师长手势
        private bool TryStartOpenUpgradeChefAndSeaCatcher()
        {
            if (guide.ChekGuideStepFinish(TutorialsProgress.OpenUpgradeChefAndSeaCatcher))
            {
                return false;
            }

            if (director.IsHaveOpenView())
            {
                return false;
            }

            director.StartCoroutine(RestaurantGuideTryOpenKitchen());

            return true;
        }

        //收集金币
        private bool TryStartCollectGoldCoin()
        {
            if (guide.ChekGuideStepFinish(TutorialsProgress.CollectGoldCoin))
            {
                return false;
            }

            if (director.IsHaveOpenView())
            {
                return false;
            }

            GolddenCoin golddenCoin = GameDirector.Instance.restaurant.dropEffectSpawner.GetOneGroundCoin();
            if (golddenCoin == null)
            {
                return false;
            }

            IEnumerator RestaurantGuideCollectGoldCoin()
            {
                this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
                this.guideWindowPanel.Initialize();

                yield return new WaitForSeconds(1f);

                // The coin itself is the 3D target, with a 50 by 50 mask and tip text 11.
                this.guideWindowPanel.ShowMaskTipsFingerWith3D(golddenCoin, 50, 50, this.guideDescTable.GetInfoById(11).decs, () =>
                {
                    this.guideWindowPanel.Hide();
                    this.guideWindowPanel = null;

                    this.guide.SetGuideFinish(TutorialsProgress.CollectGoldCoin);

                    this.director.Analytics(GuideDirector.AnalyticsId.Id16);
                });
            }

            director.StartCoroutine(RestaurantGuideCollectGoldCoin());

            return true;
        }

        //解锁桌子
        private bool TryStartUnlockTable()
        {
            if (guide.ChekGuideStepFinish(TutorialsProgress.UnlockTable))
            {
                return false;
            }

            if (director.IsHaveOpenView())
            {
                return false;
            }

            DiningTable diningTable = GameDirector.Instance.restaurant.tableSpawmer.GetCanUnlockTable();
            if (diningTable == null)
            {
                return false;
            }

            FloatingBtnBuyTable btnBuyTable = diningTable.GetBtnBuyTable();
            if (btnBuyTable == null)
            {
                return false;
            }

            IEnumerator RestaurantGuideUnlockTable()
            {
                this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
                this.guideWindowPanel.Initialize();

                yield return new WaitForSeconds(0.1f);

                this.guideWindowPanel.ShowMaskTipsFinger(btnBuyTable.m_BuyBtn, 80f, 40f, this.guideDescTable.GetInfoById(12).decs, () =>
                {
                    this.guideWindowPanel.Hide();
                    this.guideWindowPanel = null;

                    this.guide.SetGuideFinish(TutorialsProgress.UnlockTable);

                    this.director.Analytics(GuideDirector.AnalyticsId.Id17);
                });
            }

            director.StartCoroutine(RestaurantGuideUnlockTable());

            return true;
        }

        //升级菜肴
        private bool TryStartUpgradeCookbook()
        {
            if (guide.ChekGuideStepFinish(TutorialsProgress.UpgradeCookbook))
            {
                return false;
            }

            if (director.IsHaveOpenView())
            {
                return false;
            }

            var menuInfos = user.GetCanUpgradeOnsaleCookbooks();
            if (menuInfos.Count <= 0)
            {
                return false;
            }

            // Second stage: waits for the kitchen area panel, keeps the overlay from closing it
            // and points at its study cookbook button; that click marks the step finished.
            IEnumerator UpgradeCookbookRefresh1()
            {
                this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
                this.guideWindowPanel.Initialize();

                ChefOfJalriDor.UI.UIKitchenAreaPanel kitchenAreaPanel = null;
                while (kitchenAreaPanel == null)
                {
                    kitchenAreaPanel = GameDirector.Instance.FindOpenPanel<ChefOfJalriDor.UI.UIKitchenAreaPanel>();
                    yield return null;
                }
                kitchenAreaPanel.closeOnClickOverlay = false;

                yield return new WaitForSeconds(1.1f);

                this.guideWindowPanel.ShowRectMask(kitchenAreaPanel.refBtn_StudyCookBook.transform, 230f, 100f);
                this.guideWindowPanel.ShowFinger(kitchenAreaPanel.refBtn_StudyCookBook, () =>
                {
                    this.guideWindowPanel.Hide();
                    this.guideWindowPanel = null;

                    guide.SetGuideFinish(TutorialsProgress.UpgradeCookbook);
                    director.Analytics(GuideDirector.AnalyticsId.Id19);
                });
            }

            // First stage: finds the food item that matches the first upgradable cookbook and
            // points at its kitchen button with tip text 13.
            IEnumerator UpgradeCookbookRefresh0()
            {
                this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
                this.guideWindowPanel.Initialize();

                var foodItemList = FoodItem.AllFoodItemList;
                while (foodItemList.Count <= 0)
                {
                    foodItemList = FoodItem.AllFoodItemList;
                    yield return null;
                }

                // Find returns the first item for which IsSameMenuInfo is true, or null when none
                // matches.
                var foodItem = foodItemList.Find(f => f.IsSameMenuInfo(menuInfos[0]));

                yield return null;

                this.guideWindowPanel.ShowMaskTipsFingerWith3D(foodItem.m_KitchenBtn, 150f, 150f, this.guideDescTable.GetInfoById(13).decs, () =>
                {
                    this.guideWindowPanel.Hide();
                    director.Analytics(GuideDirector.AnalyticsId.Id18);
                    director.StartCoroutine(UpgradeCookbookRefresh1());
                });
            }

            director.StartCoroutine(UpgradeCookbookRefresh0());

            return true;
        }

        /// <summary>
        /// Last stage of SecondToCatchSea: points at the study button of the new cookbook window
        /// and marks SecondToCatchSea finished with analytics Id21.
        /// </summary>
        private IEnumerator RestaurantGuidePreviewUpgradeCook()
        {
            this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
            this.guideWindowPanel.Initialize();

            ChefOfJalriDor.UI.UINewCookBookWindowPanel uINewCook = GameDirector.Instance.FindOpenPanel<ChefOfJalriDor.UI.UINewCookBookWindowPanel>();

            yield return new WaitForSeconds(1f);

            this.guideWindowPanel.ShowRectMask(uINewCook.refBtn_StudyCookBook.transform, 320f, 100f);

            this.guideWindowPanel.ShowFinger(uINewCook.refBtn_StudyCookBook, () =>
            {
                this.guideWindowPanel.Hide();
                this.guideWindowPanel = null;
                guide.SetGuideFinish(TutorialsProgress.SecondToCatchSea);
                director.Analytics(GuideDirector.AnalyticsId.Id21);
            });
        }

        //引导获取第二次抛竿权益
        private IEnumerator RestaurantGuideTryGeSecondCatchSea()
        {
            this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
            this.guideWindowPanel.Initialize();

            ChefOfJalriDor.UI.UIFoodHandBookPanel handBookPanel = GameDirector.Instance.FindOpenPanel<ChefOfJalriDor.UI.UIFoodHandBookPanel>();
            handBookPanel.refView_HandBook.enabled = false;

            HandBookItem handBookItem = null;
            while (handBookItem == null)
            {
                handBookItem = handBookPanel.GetNewItem();
                yield return null;
            }

            yield return new WaitForSeconds(1.1f);

            this.guideWindowPanel.ShowRectMask(handBookItem.m_ConfirmBtn.transform, 100, 40);

            this.guideWindowPanel.ShowFinger(handBookItem.m_ConfirmBtn, () =>
            {
                this.guideWindowPanel.Hide();
                director.StartCoroutine(this.RestaurantGuidePreviewUpgradeCook());
            });
        }

        /// <summary>
        /// Second stage of SecondToCatchSea: highlights the main menu's handbook button with tip
        /// text 15.
        /// </summary>
        private void RestaurantGuideTryGeSecondCatchOpen()
        {
            this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
            this.guideWindowPanel.Initialize();

            this.guideWindowPanel.ShowMaskTipsFinger(menuPanel.refBtn_HandBook, 100, 100, this.guideDescTable.GetInfoById(15).decs, () =>
            {
                this.guideWindowPanel.Hide();
                director.StartCoroutine(this.RestaurantGuideTryGeSecondCatchSea());
            });
        }

        /// <summary>
        /// Entry of SecondToCatchSea, shaped like RestaurantGuideFirstToCatchSea: it handles the
        /// level-up confirm first when that panel is open, then moves to the handbook stage.
        /// </summary>
        private IEnumerator CoTryGeSecondCatchSea()
        {
            ChefOfJalriDor.UI.UIRestaurantLevelUpPanel panel = GameDirector.Instance.FindOpenPanel<ChefOfJalriDor.UI.UIRestaurantLevelUpPanel>();
            if (panel != null)
            {
                this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
                this.guideWindowPanel.Initialize();

                yield return new WaitForSeconds(1.1f);


                this.guideWindowPanel.ShowRectMask(panel.refBtn_Confirm.transform, 200, 80);

                this.guideWindowPanel.ShowFinger(panel.refBtn_Confirm, () =>
                {
                    this.guideWindowPanel.Hide();
                    RestaurantGuideTryGeSecondCatchOpen();
                });
            }
            else
            {
                RestaurantGuideTryGeSecondCatchOpen();
            }
        }

        /// <summary>
        /// Same cookbook condition as FirstToCatchSea, plus no open view; the ordering in
        /// CheckRestaurantGuide keeps it behind the first one.
        /// </summary>
        private bool TryStartSecondToCatchSea()
        {
            if (guide.ChekGuideStepFinish(TutorialsProgress.SecondToCatchSea))
            {
                return false;
            }

            if (user.GetCookbooksByStatus(CookbookStatus.AlreadyOwned).Count <= 0)
            {
                return false;
            }

            if (director.IsHaveOpenView())
            {
                return false;
            }

            director.StartCoroutine(CoTryGeSecondCatchSea());

            return true;
        }

        //尝试更换新菜肴
        private bool TryStartChangeNewCookbook()
        {
            if (guide.ChekGuideStepFinish(TutorialsProgress.ChangeNewCookbook))
            {
                return false;
            }

            if (director.IsHaveOpenView())
            {
                return false;
            }

            MenuInfo menuInfo = user.GetOnsaleMenuInfo(CookbookType.Tatoo);
            if (menuInfo == null)
            {
                return false;
            }

            // Only the first learned Tatoo cookbook is guided onto the sale list in the last
            // stage.
            var menuInfos = user.GetCookbooksByStatusAndType(CookbookType.Tatoo, CookbookStatus.AlreadyLearned);
            if (menuInfos.Count <= 0)
            {
                return false;
            }

            // Last stage: points at the on-sale button of the first learned Tatoo cookbook in the
            // sale list; the list view is disabled during the highlight and enabled again on
            // click.
            IEnumerator ChangeNewCookbookRefresh1()
            {
                this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
                this.guideWindowPanel.Initialize();

                ChefOfJalriDor.UI.UIOnSaleFoodListPanel onSaleFoodListPanel = null;
                while (onSaleFoodListPanel == null)
                {
                    onSaleFoodListPanel = GameDirector.Instance.FindOpenPanel<ChefOfJalriDor.UI.UIOnSaleFoodListPanel>();
                    yield return null;
                }
                onSaleFoodListPanel.refFoodListView.enabled = false;

                CookBookItem cookBookItem = null;
                while (cookBookItem == null)
                {
                    cookBookItem = onSaleFoodListPanel.GetItemByMenuInfo(menuInfos[0]);
                    yield return null;
                }

                yield return new WaitForSeconds(1.1f);

                this.guideWindowPanel.ShowRectMask(cookBookItem.m_onSaleBtn.transform, 160f, 70f);
                this.guideWindowPanel.ShowFinger(cookBookItem.m_onSaleBtn, () =>
                {
                    this.guideWindowPanel.Hide();
                    this.guideWindowPanel = null;
                    onSaleFoodListPanel.refFoodListView.enabled = true;

                    guide.SetGuideFinish(TutorialsProgress.ChangeNewCookbook);

                    director.Analytics(GuideDirector.AnalyticsId.Id27);
                });
            }

            // Middle stage: points at the kitchen area's replace-on-sale button with tip text 18
            // and lets the overlay close the panel again after the click.
            IEnumerator ChangeNewCookbookRefresh0()
            {
                ChefOfJalriDor.UI.UIKitchenAreaPanel kitchenAreaPanel = null;

                this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
                this.guideWindowPanel.Initialize();

                while (kitchenAreaPanel == null)
                {
                    kitchenAreaPanel = GameDirector.Instance.FindOpenPanel<ChefOfJalriDor.UI.UIKitchenAreaPanel>();
                    yield return null;
                }
                kitchenAreaPanel.closeOnClickOverlay = false;

                yield return new WaitForSeconds(1.1f);

                this.guideWindowPanel.ShowMaskTipsFinger(kitchenAreaPanel.refBtn_ReplaceOnSaleFood, 150f, 70f, this.guideDescTable.GetInfoById(18).decs, () =>
                {
                    this.guideWindowPanel.Hide();
                    kitchenAreaPanel.closeOnClickOverlay = true;

                    director.Analytics(GuideDirector.AnalyticsId.Id26);

                    director.StartCoroutine(ChangeNewCookbookRefresh1());
                });
            }

            // First stage: points at the kitchen button of the food item for the Tatoo dish now on
            // sale, using tip text 17.
            IEnumerator RestaurantGuideTryToOnsaleCook()
            {
                this.guideWindowPanel = GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINewPlayerGuideWindowPanel>(null, false, UILevelSettle.UILevel.Toast);
                this.guideWindowPanel.Initialize();

                var foodItemList = FoodItem.AllFoodItemList;

                while (foodItemList.Count <= 0)
                {
                    foodItemList = FoodItem.AllFoodItemList;
                    yield return null;
                }

                // Matched against the on-sale menuInfo, not the learned one, because the player
                // starts the swap from the dish currently served.
                var foodItem = foodItemList.Find(f => f.IsSameMenuInfo(menuInfo));

                yield return new WaitForSeconds(0.1f);

                this.guideWindowPanel.ShowMaskTipsFingerWith3D(foodItem.m_KitchenBtn, 200f, 150f, this.guideDescTable.GetInfoById(17).decs, () =>
                {
                    this.guideWindowPanel.Hide();

                    director.Analytics(GuideDirector.AnalyticsId.Id25);

                    director.StartCoroutine(ChangeNewCookbookRefresh0());
                });
            }

            director.StartCoroutine(RestaurantGuideTryToOnsaleCook());

            return true;
        }

        #endregion

        #region FSM接口实现

        /// <summary>
        /// Caches the controllers before subscribing, because every handler calls
        /// CheckRestaurantGuide, and that uses those fields.
        /// </summary>
        public void Enter(GuideDirector usedObject)
        {
            this.director = usedObject;
            user = MBSingleton<UserController>.Instance;
            guide = MBSingleton<GuideController>.Instance;
            guideDescTable = MBSingleton<DataManager>.Instance.m_TableMgr.m_GuideDescTable;
            settingConfig = MBSingleton<DataManager>.Instance.m_GameSetting;
            menuPanel = GameDirector.Instance.FindOpenPanel<ChefOfJalriDor.UI.UIMainMenuPanel>();

            GameController.Instance.onCreateCookIconFT.Add(OnEvent_CustomerPlaceAnOrder, 1001, false);
            GameController.Instance.onGameCustomerDropGoldCoin.Add(OnEvent_CustomerDropGoldCoin, 1001, false);
            UserController.Instance.onUserInfoUpdate.Add(OnEvent_UserInfoUpdate, 1001, false);
            UserController.Instance.onGameRefreshNewMenuInfoOrderList.Add(OnEvent_RefreshNewCookbook, 1001, false);

            // Runs the check once on entry, so a step that is already possible starts without
            // waiting for an event.
            this.CheckRestaurantGuide();
        }

        /// <summary>
        /// Undoes Enter: removes the four handlers, then tears down any guide that is still
        /// running.
        /// </summary>
        public void Exit(GuideDirector usedObject)
        {
            GameController.Instance.onCreateCookIconFT.Remove(OnEvent_CustomerPlaceAnOrder);
            GameController.Instance.onGameCustomerDropGoldCoin.Remove(OnEvent_CustomerDropGoldCoin);
            UserController.Instance?.onUserInfoUpdate.Remove(OnEvent_UserInfoUpdate);
            UserController.Instance?.onGameRefreshNewMenuInfoOrderList.Remove(OnEvent_RefreshNewCookbook);

            // Hides an overlay left by an unfinished chain and clears the busy flag for the next
            // Enter.
            if (guideWindowPanel != null)
            {
                this.guideWindowPanel.Hide();
                this.guideWindowPanel = null;
            }

            // Stops every coroutine on the director, including guide stages still polling for a
            // panel or waiting on a delay.
            director?.StopAllCoroutines();
        }

        public GuideStateId GetStateId()
        {
            return GuideStateId.Restaurant;
        }

        /// <summary>
        /// Left empty: all checks run from events and from Enter, not once per frame.
        /// </summary>
        public void Update(GuideDirector usedObject)
        {

        }

        #endregion
    }
}
