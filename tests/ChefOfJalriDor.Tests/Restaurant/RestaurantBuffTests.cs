/*
 * Measures how much the order-taker, double-gold and hard-work ad buffs change one meal. It
 * compares the measured fishing and cooking times with half the times from the level tables. It
 * then checks that collecting the coin pays twice the price while the experience stays at a single
 * meal's worth.
 */
using JalriDor.Controllers;
using JalriDor.Games;
using UnityEngine;
using Xunit;

namespace ChefOfJalriDor.Tests
{
    public class RestaurantBuffTests
    {
        /// <summary>
        /// Returns the game seconds that RunUntil spent waiting for done, with a limit of 20
        /// seconds. If the condition never holds, the result lands near the limit and the range
        /// asserts that follow fail.
        /// </summary>
        static float Measure(System.Func<bool> done)
        {
            float start = Time.time;
            GameLaunch.RunUntil(done, 20f);
            return Time.time - start;
        }

        [Fact]
        public void DoubleGoldAndHardWorkBuffsActOnAMeal()
        {
            var recipe = GameLaunch.NewGameWithRecipeOnSale();
            BuffCommand.DoAdPoint(AdPointType.OrderTakerAd);
            BuffCommand.DoAdPoint(AdPointType.GoldDoubleAd);
            BuffCommand.DoAdPoint(AdPointType.NPCHardWorkAd);
            var user = UserController.Instance;
            var catcher = SeaCatcher.seaCatchers.Find(s => s.cookbookType == recipe.cookbookType);
            var chef = Chef.chefs.Find(c => c.cookbookType == recipe.cookbookType);
            // These times come from the level tables and do not include the buff. The asserts
            // below expect each one halved within 0.05 s; for example, a 10 s fishing time must
            // measure between 4.95 and 5.05 s.
            float fishing = user.GetSeaCatcherReadyTime(catcher.conf.fishingAbility, recipe.difficulty);
            float cooking = user.GetChefCookTime(chef.conf.cookAbility, recipe.difficulty);

            // 员工加油：厨师、备料员的工作速度翻倍
            GameLaunch.RunUntil(() => catcher.stateMachine.GetCurrentStateId() == SeaCatcherStateId.Fishing, 30f);
            Assert.InRange(Measure(() => !catcher.GetTipsBar().progressBar.gameObject.activeSelf), fishing / 2 - 0.05f, fishing / 2 + 0.05f);
            GameLaunch.RunUntil(() => chef.stateMachine.GetCurrentStateId() == ChefStateId.Work, 5f);
            // Timing starts once the chef is seen in Work, so the time it takes the cook to
            // complete is what gets measured.
            Assert.InRange(Measure(chef.CheckIsHaveComplateCooks), cooking / 2 - 0.05f, cooking / 2 + 0.05f);

            // 双倍金币：这一餐付两倍的钱，经验不变
            var drops = GameDirector.Instance.restaurant.dropEffectSpawner;
            GameLaunch.RunUntil(() => drops.GetOneGroundCoin() != null, 30f);
            Host.Touch(Camera.main.WorldToScreenPoint(drops.GetOneGroundCoin().transform.position));
            GameLaunch.RunUntil(() => user.info.chip == recipe.qualityPrice * 2, 10f);
            // Experience is checked separately after the gold because the test expects double gold
            // to leave it at qualityDropExp.
            GameLaunch.RunUntil(() => user.info.exp == recipe.qualityDropExp, 5f);
            Assert.Empty(GameLaunch.exceptions);
        }
    }
}
