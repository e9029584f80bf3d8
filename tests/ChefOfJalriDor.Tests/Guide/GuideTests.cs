/*
 * Drives the new-player guide through the running game and checks what it shows, which input it
 * lets through and which guide steps it reports. Launch starts or restarts the game with a log
 * listener that keeps the JSON part of each "game_guide" event in the static sent list, so a test
 * can compare the ids reported since the last launch. Step waits for the guide's finger, checks
 * the tips and the mask, then taps the target until the tap lands. Progress moves between launches
 * by pausing the app and relaunching, and each test ends by asserting that no exceptions were
 * recorded.
 */
using System.Collections.Generic;
using ChefOfJalriDor.UI;
using DORLABEX.UI;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Games;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace ChefOfJalriDor.Tests.Guide
{
    public class GuideTests
    {
        /// <summary>
        /// Shared by every test in this class and emptied by each Launch, so it holds only events
        /// logged since the latest start; each entry runs from the first '{', for example
        /// {"guide_id":"1"}.
        /// </summary>
        static readonly List<string> sent = new List<string>();

        static void Launch(bool relaunch)
        {
            sent.Clear();
            // The subscription is handed to the launcher rather than made here, so it is in place
            // for events the launch itself logs, such as the first guide id.
            void Listen() => Host.onLog += (type, message) =>
            {
                if (message.StartsWith("[LightGame] game_guide"))
                    sent.Add(message.Substring(message.IndexOf('{')));
            };
            if (relaunch)
                GameLaunch.Relaunch(Listen, guide: true);
            else
                GameLaunch.NewGame(Listen, guide: true);
        }

        // 引导的一步：提示打完、手指和遮罩出来；点目标推进（界面开关动画时点击被挡，再点）
        static UINewPlayerGuideWindowPanel Step(UIButtonProxy target, string tips)
        {
            UINewPlayerGuideWindowPanel guide = null;
            // The condition assigns guide so the found panel is kept; the wait ends only once the
            // finger is visible, which marks the step as ready for input.
            GameLaunch.RunUntil(() => (guide = GameLaunch.Panel<UINewPlayerGuideWindowPanel>()) != null && guide.guideFinger.gameObject.activeSelf, 5f);
            if (tips != null)
                Assert.Contains(tips, guide.guideDescTips.tmpContent.text);
            Assert.True(guide.guideMaskPanel.gameObject.activeSelf);
            // Tap reports whether the tap landed, so this keeps trying for up to three seconds
            // until it does.
            GameLaunch.RunUntil(() => UITap.Tap(target.gameObject), 3f);
            return guide;
        }

        [Fact]
        public void FirstStepLeadsThroughTheCatchSeaToTheNextStep()
        {
            Launch(false);
            var hud = GameLaunch.Panel<UIMainMenuPanel>();
            var recipe = UserController.Instance.GetCookbooksByStatus(CookbookStatus.AlreadyOwned)[0];
            // The first step is reported as soon as the game starts, before any tap.
            Assert.Equal(new[] { "{\"guide_id\":\"1\"}" }, sent);

            // 引导挡住其他输入：等级/金币的 121121 不开密码框
            GameLaunch.RunUntil(() => GameLaunch.Panel<UINewPlayerGuideWindowPanel>().guideFinger.gameObject.activeSelf, 3f);
            // The taps go level, gold, level, level, gold, level: each '1' hits the level frame
            // and each other digit hits the gold image.
            foreach (char c in "121121")
                UITap.Tap((c == '1' ? hud.refLevelFrame : hud.refImg_Gold).gameObject);
            Assert.False(hud.refPasswardInputView.gameObject.activeSelf);

            var guide = Step(hud.refBtn_HandBook, "点击菜谱，看看能学的新菜吧！");
            // Converts the button's world position into the guide panel's local space, so it can
            // be compared with the finger's local position to three decimals.
            var at = guide.transform.InverseTransformPoint(hud.refBtn_HandBook.transform.position);
            Assert.Equal(at.x, guide.guideFinger.transform.localPosition.x, 3);
            Assert.Equal(at.y, guide.guideFinger.transform.localPosition.y, 3);
            GameLaunch.RunUntil(() => GameLaunch.Panel<UIFoodHandBookPanel>()?.GetNewItem() != null, 3f);
            Step(GameLaunch.Panel<UIFoodHandBookPanel>().GetNewItem().m_ConfirmBtn, recipe.recipeName);
            GameLaunch.RunUntil(() => GameLaunch.Panel<UINewCookBookWindowPanel>() != null, 3f);
            Step(GameLaunch.Panel<UINewCookBookWindowPanel>().refBtn_StudyCookBook, null);
            // Character 13 of each entry is the first digit of the id, following the 13 characters
            // {"guide_id":" ; the three steps above report ids 2 to 4 after the 1 sent at launch.
            Assert.Equal(new[] { "1", "2", "3", "4" }, sent.ConvertAll(s => s.Substring(13, 1)));
            // Studying the recipe starts loading the catch-sea game instead of returning to the
            // restaurant.
            Assert.Equal(GameStateId.Loading, GameDirector.Instance.stateMachine.GetCurrentStateId());

            // 赶海：用游戏自带的结算键直接赢下这一局，回餐馆
            GameLaunch.RunUntil(() => GameLaunch.Panel<UILackFoodListInfoPanel>()?.viewState == DORLABEX.View.ViewScriptBase.State.Opened, 5f);
            // The wait before this makes sure the catch-sea round is on screen when the settle key
            // is pressed.
            Host.PressKey(KeyCode.KeypadPeriod);
            GameLaunch.RunUntil(() => GameLaunch.Panel<UIStudyCookBookWinPanel>() != null, 5f);
            GameLaunch.RunUntil(() => UITap.Tap(GameLaunch.Panel<UIStudyCookBookWinPanel>().refBtn_ReturnRestaurant.gameObject), 5f);
            GameLaunch.RunUntil(() => GameLaunch.Panel<UIMainMenuPanel>()?.viewState == DORLABEX.View.ViewScriptBase.State.Opened, 5f);
            // Winning the round is what moves the recipe from owned to learned.
            Assert.Equal(CookbookStatus.AlreadyLearned, UserController.Instance.GetCookbookById(recipe.id).status);

            // 学会了：引导转到上架这道菜
            var guide2 = GameLaunch.Panel<UINewPlayerGuideWindowPanel>();
            GameLaunch.RunUntil(() => guide2.guideFinger.gameObject.activeSelf, 3f);
            Assert.Equal("点击厨房，把学会的菜上架出售吧！", guide2.guideDescTips.tmpContent.text);
            // The catch-sea step now counts as finished, which is what keeps it from coming back
            // after the relaunch below.
            Assert.True(GuideController.Instance.ChekGuideStepFinish(TutorialsProgress.FirstToCatchSea));
            Assert.Empty(GameLaunch.exceptions);

            // 中间几步走过之后，下一道新菜（升级解锁）：第一次赶海那步不再回来，轮到第二次赶海那步
            foreach (var step in new[] { TutorialsProgress.SetNewCookToOnsale, TutorialsProgress.ReceiveCustomerOrder,
                TutorialsProgress.OpenUpgradeChefAndSeaCatcher, TutorialsProgress.CollectGoldCoin, TutorialsProgress.UnlockTable })
                GuideController.Instance.SetGuideFinish(step);
            // Pausing before relaunching is how these tests carry saved guide progress into the
            // next start.
            Host.ApplicationPause(true);
            Launch(true);
            // KeypadEnter brings up the restaurant level-up panel that the next wait expects to
            // open.
            Host.PressKey(KeyCode.KeypadEnter);
            GameLaunch.RunUntil(() => GameLaunch.Panel<UIRestaurantLevelUpPanel>()?.viewState == DORLABEX.View.ViewScriptBase.State.Opened, 3f);
            GameLaunch.RunUntil(() => UITap.Tap(GameLaunch.Panel<UIRestaurantLevelUpPanel>().refBtn_Confirm.gameObject), 3f);
            GameLaunch.RunUntil(() => GameLaunch.Panel<UIRestaurantLevelUpPanel>() == null, 3f);
            // Income makes the guide look for its next step, so a small grant is enough to bring
            // up the second catch-sea step.
            UserController.Instance.AddChip(10);
            Step(GameLaunch.Panel<UIMainMenuPanel>().refBtn_HandBook, "有新菜谱了，点击菜谱看看吧！");
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void TipsHiddenWhileTypingGiveWayToTheNextTipsAndTheirMask()
        {
            Launch(false);
            var guide = Step(GameLaunch.Panel<UIMainMenuPanel>().refBtn_HandBook, "点击菜谱，看看能学的新菜吧！");
            // The tips must be active and at full scale, so their opening has ended, before the
            // test hides them while they are still typing.
            GameLaunch.RunUntil(() => (guide = GameLaunch.Panel<UINewPlayerGuideWindowPanel>()) != null
                && guide.guideDescTips.isActiveAndEnabled && guide.guideDescTips.transform.localScale == Vector3.one, 5f);

            // 第二步的提示还在打字时收起，换成新的提示：只打出新的，旧提示打完才出的手指不出来
            Assert.False(guide.guideFinger.gameObject.activeSelf);
            // Hidden while the second step's text is still typing, which is before its finger
            // would appear.
            guide.guideDescTips.Hide();
            bool typed = false;
            // The callback flags when the new text has finished typing.
            guide.ShowTips(0, 0, "新的提示", () => typed = true);
            GameLaunch.RunUntil(() => typed, 3f);
            // An extra second gives the old tips' finger time to appear if hiding them had not
            // stopped it.
            Host.Run(1f);
            Assert.Equal("新的提示", guide.guideDescTips.tmpContent.text);
            Assert.False(guide.guideFinger.gameObject.activeSelf);

            // 提示跟着餐馆里的物体走；解除之后提示收起，遮罩留着
            guide.BindingTipsWith3D(GameDirector.Instance.restaurant.transform, "新的提示");
            // One frame lets the tips follow the bound restaurant transform at least once before
            // they are unbound.
            Host.Frame();
            guide.UnbindingTipsWith3D();
            Assert.False(guide.guideDescTips.gameObject.activeSelf);
            Assert.True(guide.guideMaskPanel.gameObject.activeSelf);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void FinishedStepsAreSavedAndNotRepeated()
        {
            // 已学会第一道菜（上一条测试赶海走过）：按赢下时那样记上菜谱经验
            GameLaunch.NewGame();
            // Giving the first owned recipe its full UpgradeNeedExp learns it, as a catch-sea win
            // would.
            var recipe = UserController.Instance.GetCookbooksByStatus(CookbookStatus.AlreadyOwned)[0];
            UserController.Instance.AddCookbookExp(recipe, recipe.UpgradeNeedExp);
            Host.ApplicationPause(true);

            Launch(true);
            // The kitchen button belongs to the food card whose cook type matches the recipe.
            var kitchen = FoodItem.AllFoodItemList.Find(f => f.m_CustomCookType == recipe.cookbookType).m_KitchenBtn;
            Step(kitchen, "点击厨房，把学会的菜上架出售吧！");
            GameLaunch.RunUntil(() => GameLaunch.Panel<UIOnSaleFoodListPanel>()?.GetItemByMenuInfo(recipe) != null, 3f);
            Step(GameLaunch.Panel<UIOnSaleFoodListPanel>().GetItemByMenuInfo(recipe).m_onSaleBtn, null);
            Assert.True(GuideController.Instance.ChekGuideStepFinish(TutorialsProgress.SetNewCookToOnsale));
            // Ids of two digits are read as two characters from position 13; this run reports 11
            // and 12.
            Assert.Equal(new[] { "11", "12" }, sent.ConvertAll(s => s.Substring(13, 2)));
            Assert.Empty(GameLaunch.exceptions);
            Host.ApplicationPause(true);

            // 再进游戏：存档记着这一步，引导转到下一步：厨房里的厨师和备料员，点“继续”结束
            Launch(true);
            Assert.True(GuideController.Instance.ChekGuideStepFinish(TutorialsProgress.SetNewCookToOnsale));
            // Looked up again because the relaunch built the restaurant's food cards anew.
            kitchen = FoodItem.AllFoodItemList.Find(f => f.m_CustomCookType == recipe.cookbookType).m_KitchenBtn;
            var guide = Step(kitchen, "点击厨房，看看厨师和备料员。");
            // This step ends with a continue button instead of a target tap, so Step's own tap
            // only opens the kitchen panel.
            GameLaunch.RunUntil(() => guide.guideContinueButton.gameObject.activeSelf, 3f);
            Assert.NotNull(GameLaunch.Panel<UIKitchenAreaPanel>());
            Host.Frame(); // 按钮显示后的下一帧（Start）才接上点击
            GameLaunch.RunUntil(() => UITap.Tap(guide.guideContinueButton.uIButtonProxy.gameObject), 3f);
            Assert.True(GuideController.Instance.ChekGuideStepFinish(TutorialsProgress.OpenUpgradeChefAndSeaCatcher));
            Assert.Equal(new[] { "14", "15" }, sent.ConvertAll(s => s.Substring(13, 2)));
            Assert.Empty(GameLaunch.exceptions);
            Host.ApplicationPause(true);

            // 两步都不再重复：进账时引导照常检查，却没有要做的一步
            Launch(true);
            // Income triggers the guide check; after two seconds no guide panel may have opened.
            UserController.Instance.AddChip(10);
            Host.Run(2f);
            Assert.Null(GameLaunch.Panel<UINewPlayerGuideWindowPanel>());
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void CustomersBringTheOrderAndCoinSteps()
        {
            // 菜已上架，厨房那步也走过：第一位顾客点了餐，引导指向他的订单；吃完掉下金币，引导指向金币
            var recipe = GameLaunch.NewGameWithRecipeOnSale();
            GuideController.Instance.SetGuideFinish(TutorialsProgress.SetNewCookToOnsale);
            GuideController.Instance.SetGuideFinish(TutorialsProgress.OpenUpgradeChefAndSeaCatcher);
            Host.ApplicationPause(true);
            Launch(true);

            // Customers arrive on their own, so this waits up to twenty seconds for one holding an
            // order with its floating cook icon.
            GameLaunch.RunUntil(() => GameDirector.Instance.restaurant.customerSpawmer.GetHoldAnOrderCustomer()?.GetFloatingTipsCookIcon() != null, 20f);
            var customer = GameDirector.Instance.restaurant.customerSpawmer.GetHoldAnOrderCustomer();
            Step(customer.GetFloatingTipsCookIcon().buttonIcon, "顾客点餐了，点击订单接单吧！");
            // Taking the order puts the customer into waiting for the cook.
            Assert.True(customer.GetIsWaitCook());
            Assert.True(GuideController.Instance.ChekGuideStepFinish(TutorialsProgress.ReceiveCustomerOrder));

            // Cooking and eating take time, so the coin step may need up to a minute to show its
            // finger.
            GameLaunch.RunUntil(() => GameLaunch.Panel<UINewPlayerGuideWindowPanel>()?.guideFinger.gameObject.activeSelf == true, 60f);
            var guide = GameLaunch.Panel<UINewPlayerGuideWindowPanel>();
            Assert.Equal("点击金币，把收入收起来！", guide.guideDescTips.tmpContent.text);
            var coin = GameDirector.Instance.restaurant.dropEffectSpawner.GetOneGroundCoin();
            // The coin lies in the restaurant scene, so it is touched at its screen position
            // rather than tapped as a UI button.
            Host.Touch(Camera.main.WorldToScreenPoint(coin.transform.position));
            // The chips must then equal the recipe's qualityPrice, the value of the coin the meal
            // dropped.
            GameLaunch.RunUntil(() => UserController.Instance.info.chip == recipe.qualityPrice, 5f);
            Assert.True(GuideController.Instance.ChekGuideStepFinish(TutorialsProgress.CollectGoldCoin));
            // The order step reports 13 and the coin step 16.
            Assert.Equal(new[] { "13", "16" }, sent.ConvertAll(s => s.Substring(13, 2)));
            Assert.Empty(GameLaunch.exceptions);
        }
    }
}
