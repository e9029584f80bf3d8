/*
 * Opens the reward-ad panels directly, as the HUD's ad buttons would, watches each ad and checks
 * the buff it starts: timers on the panels and the HUD, the factors the buffs set, doubled exp
 * from a meal and doubled offline revenue. OpenAsTheHudDoes opens a panel and waits for it, Watch
 * taps an ad button and waits for the expected result, and ExpPrefab is a setup callback that
 * gives the restaurant's drop spawner an exp prefab before the game starts.
 */
using System;
using System.Globalization;
using ChefOfJalriDor.UI;
using DORLABEX.View;
using JalriDor.Controllers;
using JalriDor.Games;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace ChefOfJalriDor.Tests.Panels
{
    public class RewardAdTests
    {
        // 像主界面的广告按钮那样打开面板（那五个按钮被 UIMainMenuPanel.SetAdButton 隐藏了）
        static T OpenAsTheHudDoes<T>() where T : ViewScriptBase
        {
            var panel = GameDirector.Instance.OpenPanel<T>(null, false, UILevelSettle.UILevel.Common);
            // The panel already exists when OpenPanel returns, so the wait is on its own state.
            GameLaunch.RunUntil(() => panel.viewState == ViewScriptBase.State.Opened, 3f);
            return panel;
        }

        // 点看广告按钮，等广告播完关闭
        static void Watch(Component button, Func<bool> done)
        {
            GameLaunch.RunUntil(() => UITap.Tap(button.gameObject), 3f);
            // done is the sign that the ad has finished, such as the buff now existing.
            GameLaunch.RunUntil(done, 3f);
        }

        // 关卡布局里的经验球（场景内容，不随代码发布）
        static void ExpPrefab()
        {
            // Changes the loaded restaurant prefab, so restaurants built after this carry the new
            // exp prefab.
            var spawner = Resources.Load<SeafoodRestaurant>("Prefabs/RestaurantLevels/Restaurant_1").GetComponent<DropEffectSpawner>();
            spawner.expPrefab = new GameObject("EffectExp", typeof(EffectExp));
            // Kept inactive so the template object itself does not run in the scene.
            spawner.expPrefab.SetActive(false);
        }

        [Fact]
        public void DoubleGoldAndExpAdsRunOnTheHudTimersAndDoubleAMealsExp()
        {
            GameLaunch.NewGame(ExpPrefab);
            var user = UserController.Instance;
            var hud = GameLaunch.Panel<UIMainMenuPanel>();
            var gold = OpenAsTheHudDoes<UIDoubleGoldPanel>();
            // Before watching, the panel shows the pending label and a five-minute duration.
            Assert.Equal("待激活", gold.refTp_TimeLeft.text);
            Assert.Equal("持续5分钟", gold.refTp_TimeLeftDesc.text);
            Watch(gold.refBtn_ActiveBtn, () => BuffCommand.GetTargetBuff(BuffType.DoubleGold) != null);
            Assert.Equal("剩余时间：05:00", gold.refTp_TimeLeft.text);
            GameLaunch.RunUntil(() => UITap.Tap(gold.refButton_Close.gameObject), 3f);
            var exp = OpenAsTheHudDoes<UIDoubleEXPPanel>();
            Watch(exp.refBtn_ActiveBtn, () => BuffCommand.GetTargetBuff(BuffType.DoubleExp) != null);
            GameLaunch.RunUntil(() => UITap.Tap(exp.refButton_Close.gameObject), 3f);
            Host.Run(10f);
            // Ten seconds after gold started, its HUD timer reads 04:50; exp started a little
            // later, so only its leading 04:5 is fixed.
            Assert.Equal("04:50", hud.refTp_GoldDTimeLeft.text);
            Assert.StartsWith("04:5", hud.refTp_ExpDTimeLeft.text);
            // Closing destroys the panel, after which Unity's equality makes it compare to null.
            GameLaunch.RunUntil(() => gold == null, 3f);
            // A panel opened again reads the running timer, now below 04:50.
            Assert.StartsWith("剩余时间：04:4", OpenAsTheHudDoes<UIDoubleGoldPanel>().refTp_TimeLeft.text);

            // 一餐的经验，像 Customer.SetPay 那样掉落，飞进经验条
            var menu = user.GetCookbookById(1);
            // The assertion below expects ExpGetFactor to be 2 while double exp runs, so the drop
            // carries twice qualityDropExp.
            GameDirector.Instance.restaurant.dropEffectSpawner.CreateExpEffects(menu.qualityDropExp * GlobalParameter.ExpGetFactor, Vector3.zero);
            GameLaunch.RunUntil(() => user.info.exp > 0, 10f);
            Assert.True(user.info.exp == menu.qualityDropExp * 2);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void StaffCustomerAndOrderAdsStartTheBuffsTheirAdPointNames()
        {
            GameLaunch.NewGame();
            var hud = GameLaunch.Panel<UIMainMenuPanel>();
            var cook = OpenAsTheHudDoes<UIRewardCookBuffPanel>();
            Watch(cook.refBtn_Active, () => BuffCommand.GetTargetBuff(BuffType.ChefUp) != null);
            GameLaunch.RunUntil(() => UITap.Tap(cook.refButton_Close.gameObject), 3f);
            var customers = OpenAsTheHudDoes<UIRewardAdsBuffPanel>();
            Watch(customers.refBtn_Active, () => BuffCommand.GetTargetBuff(BuffType.CustomerUp) != null);
            GameLaunch.RunUntil(() => UITap.Tap(customers.refButton_Close.gameObject), 3f);
            var order = OpenAsTheHudDoes<UIRewardOrderBuffPanel>();
            Assert.Equal("持续5分钟", order.refTp_TimeLeftDesc.text);
            Watch(order.refBtn_ActiveBtn, () => BuffCommand.GetTargetBuff(BuffType.AutoTakeOrder) != null);
            Assert.Equal("剩余时间：05:00", order.refTp_TimeLeft.text);

            // 员工加油：厨师与备料员；顾客盈门：来客与用餐；自动接单
            Assert.Equal(2f, GlobalParameter.ChefWorkFactor);
            Assert.Equal(2f, GlobalParameter.FishingWorkFactor);
            Assert.Equal(2f, GlobalParameter.CustomerFactor);
            Assert.Equal(1.5f, GlobalParameter.CustomerEatSpeedFactor);
            Assert.True(GlobalParameter.OrderTakeState);
            Host.Run(5f);
            // After five seconds each HUD timer has dropped below five minutes.
            Assert.StartsWith("04:5", hud.refTp_NPCHardWorkBuffTimer.text);
            Assert.StartsWith("04:5", hud.refTp_CustomerBuffTimer.text);
            Assert.StartsWith("04:5", hud.refTp_OrderTakeBuffTimer.text);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void AnAdDoublesTheOfflineRevenue()
        {
            GameLaunch.NewGame();
            Host.ApplicationFocus(false);
            UserController.Instance.info.logoutTime = DateTime.UtcNow.AddHours(-1).ToString(CultureInfo.CurrentCulture);
            Host.ApplicationPause(true);

            GameLaunch.Relaunch();
            GameLaunch.RunUntil(() => GameLaunch.Panel<UIOfflineRevenuePanel>()?.viewState == ViewScriptBase.State.Opened, 3f);
            var panel = GameLaunch.Panel<UIOfflineRevenuePanel>();
            // The ad offer doubles the 1K of the plain take to 2K.
            Assert.Equal("2K", panel.refTp_DobleGoldReward.text);
            Watch(panel.refBtn_DoubleTake, () => UserController.Instance.info.chip > 0);
            Assert.True(UserController.Instance.info.chip.TryGetFloat(out float chip));
            // The range allows for the little more than an hour that has passed.
            Assert.InRange(chip, 2000f, 2002f);
            // 金币图标从面板飞向主界面的金币栏，飞完回收
            var icons = UnityEngine.Object.FindObjectOfType<FloatingTipsFlyIcon>();
            Assert.NotNull(icons);
            // Waits until the panel is destroyed and the icon is recycled, which leaves it
            // inactive.
            GameLaunch.RunUntil(() => panel == null && !icons.gameObject.activeSelf, 5f);
            Assert.Empty(GameLaunch.exceptions);
        }
    }
}
