/*
 * Follows a single customer through the service loop: arriving, sitting at the first chair,
 * ordering, waiting while the sea catcher fishes and the chef cooks, eating and leaving a coin.
 * Each stage is timed against the player's level tables. A second test leaves out the auto-take
 * buff. It checks that the order then waits until the player taps the customer's bubble, that
 * customers arrive at the table's interval, and that the menu card's new-order tip fades out and
 * comes back for the next order.
 */
using System.Linq;
using JalriDor.Controllers;
using JalriDor.Games;
using JalriDor.UIs;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace ChefOfJalriDor.Tests
{
    public class ServiceLoopTests
    {
        /// <summary>
        /// Counts only active customers, because GetComponentsInChildren without includeInactive
        /// skips inactive objects. A customer who has left and been deactivated therefore drops out
        /// of the count.
        /// </summary>
        static Customer[] Customers() =>
            GameDirector.Instance.restaurant.customerSpawmer.customerSpawmPoint.GetComponentsInChildren<Customer>();

        /// <summary>
        /// Returns the game seconds that RunUntil spent until done held, with the given limit.
        /// </summary>
        static float Measure(System.Func<bool> done, float seconds)
        {
            float start = Time.time;
            GameLaunch.RunUntil(done, seconds);
            return Time.time - start;
        }

        [Fact]
        public void ACustomerIsSeatedServedAndPays()
        {
            var recipe = GameLaunch.NewGameWithRecipeOnSale();
            // 自动接单 buff（看广告所得）：点餐员才会去接单
            BuffCommand.DoAdPoint(AdPointType.OrderTakerAd);
            var user = UserController.Instance;
            var catcher = SeaCatcher.seaCatchers.Find(s => s.cookbookType == recipe.cookbookType);
            var chef = Chef.chefs.Find(c => c.cookbookType == recipe.cookbookType);

            // The first customer must appear within one second of the game starting.
            GameLaunch.RunUntil(() => Customers().Length == 1, 1f);
            var customer = Customers()[0];

            GameLaunch.RunUntil(customer.GetIsOrderCook, 10f);
            // The first customer takes chair 0 of table 0 and marks that chair as taken.
            Assert.Same(DiningTable.diningTables[0].diningChairs[0], customer.chair);
            Assert.False(customer.chair.isFree);
            Assert.Equal(recipe.id, customer.GetMenuInfo().id);
            Assert.NotNull(customer.GetFloatingTipsCookIcon());

            GameLaunch.RunUntil(customer.GetIsWaitCook, 10f);
            var messages = Object.FindObjectOfType<FloatingTipsSchedule>().contentBubbleMessage.GetComponentsInChildren<FloatingTipsMessage>();
            // Once the order is placed, the floating tips schedule shows a message that contains
            // only sprite 0.
            Assert.Contains(messages, m => m.textMeshProUGUI.text == "<sprite index=0>");

            GameLaunch.RunUntil(() => catcher.stateMachine.GetCurrentStateId() == SeaCatcherStateId.Fishing, 5f);
            float fishing = user.GetSeaCatcherReadyTime(catcher.conf.fishingAbility, recipe.difficulty);
            // One extra frame lets the tips bar refresh before its label is read. The label rounds
            // to whole seconds, so 9.6 s would show as "10秒".
            Host.Frame();
            Assert.Equal($"{fishing:0}秒", catcher.GetTipsBar().leftTime.text);
            // Timing starts only after the Fishing state has been seen, so part of the time may
            // have passed already. For that reason the range is fishing - 0.1 to fishing, not
            // centred on it.
            Assert.InRange(Measure(() => !catcher.GetTipsBar().progressBar.gameObject.activeSelf, 20f), fishing - 0.1f, fishing);

            GameLaunch.RunUntil(() => chef.stateMachine.GetCurrentStateId() == ChefStateId.Work, 5f);
            float cooking = user.GetChefCookTime(chef.conf.cookAbility, recipe.difficulty);
            Assert.InRange(Measure(chef.CheckIsHaveComplateCooks, 20f), cooking - 0.05f, cooking + 0.05f);

            GameLaunch.RunUntil(() => customer.stateMachine.GetCurrentStateId() == CustomerStateId.EatSeafood, 10f);
            // The served dish is placed as the only child of the chair's dish point.
            Assert.Equal(1, customer.chair.dishPoint.childCount);
            Assert.NotNull(customer.GetTipsBar());
            // The customer eats for levelInfo.eatTime, give or take 0.05 s, and then switches to
            // Leave.
            Assert.InRange(Measure(() => customer.stateMachine.GetCurrentStateId() == CustomerStateId.Leave, 10f), user.levelInfo.eatTime - 0.05f, user.levelInfo.eatTime + 0.05f);

            // The coin is already on the ground when the customer leaves, but the meal's
            // experience is credited without tapping it.
            var coin = GameDirector.Instance.restaurant.dropEffectSpawner.GetOneGroundCoin();
            Assert.NotNull(coin);
            GameLaunch.RunUntil(() => user.info.exp == recipe.qualityDropExp, 5f);
            // The customer object is deactivated once it has walked off.
            GameLaunch.RunUntil(() => !customer.gameObject.activeSelf, 10f);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void WithoutAutoTakeTheOrderIsPlacedByTappingTheBubble()
        {
            var recipe = GameLaunch.NewGameWithRecipeOnSale();
            GameLaunch.RunUntil(() => Customers().Length == 1, 1f);
            var customer = Customers()[0];
            // Records when the first customer was seen, which is the starting point for the
            // arrival interval.
            float arrived = Time.time;
            GameLaunch.RunUntil(customer.GetIsOrderCook, 10f);
            // 下一位顾客按玩家等级表的间隔到来
            GameLaunch.RunUntil(() => Customers().Length == 2, 10f);
            float coming = UserController.Instance.levelInfo.customerComingTime;
            // The second customer must arrive customerComingTime after the first one, within 0.05
            // s.
            Assert.InRange(Time.time - arrived, coming - 0.05f, coming + 0.05f);
            var receiver = GameDirector.Instance.restaurant.receiverSpawner.spawnPoints[0].GetComponentInChildren<OrderReceiver>();

            // Without the auto-take buff, five more seconds pass with the customer still ordering
            // and the order receiver still in Wait.
            Host.Run(5f);
            Assert.True(customer.GetIsOrderCook());
            Assert.Equal(OrderReceStateId.Wait, receiver.stateMachine.GetCurrentStateId());

            // Tapping the bubble places the order in the same call: the customer waits for the
            // cook and the bubble is gone.
            Assert.True(UITap.Tap(customer.GetFloatingTipsCookIcon().buttonIcon.gameObject));
            Assert.True(customer.GetIsWaitCook());
            Assert.Null(customer.GetFloatingTipsCookIcon());

            // 菜单卡片上的“新订单”提示：淡出后，下一单再次亮出
            var tips = FoodItem.AllFoodItemList.Find(f => f.m_CustomCookType == recipe.cookbookType).m_OrderAddTips;
            Assert.True(tips.gameObject.activeSelf);
            // Two seconds after the order, the card's new-order tip has faded and is hidden.
            Host.Run(2f);
            Assert.False(tips.gameObject.activeSelf);
            var second = Customers()[1];
            GameLaunch.RunUntil(second.GetIsOrderCook, 10f);
            Assert.True(UITap.Tap(second.GetFloatingTipsCookIcon().buttonIcon.gameObject));
            // The next tapped order shows the tip again at full alpha, so the fade does not leave
            // the alpha at zero.
            Assert.True(tips.gameObject.activeSelf);
            Assert.Equal(1f, tips.alpha);
            Assert.Empty(GameLaunch.exceptions);
        }
    }
}
