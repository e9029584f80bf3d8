/*
 * Plays one full meal in a new game with the order-taker ad buff on, then taps the dropped coin on
 * screen to collect it. It checks that the meal's price reaches the player's chips and the main
 * menu's gold label, and that the meal's experience levels the restaurant up and opens the
 * level-up panel. The player's experience is first set one point below the cap, so a single meal
 * is enough to cross it.
 */
using ChefOfJalriDor.UI;
using JalriDor.Controllers;
using JalriDor.Games;
using UnityEngine;
using Xunit;

namespace ChefOfJalriDor.Tests
{
    public class CollectTests
    {
        [Fact]
        public void TappingTheCoinAddsItsGoldAndTheExpLevelsTheRestaurantUp()
        {
            var recipe = GameLaunch.NewGameWithRecipeOnSale();
            BuffCommand.DoAdPoint(AdPointType.OrderTakerAd);
            var user = UserController.Instance;
            // Sets experience to exactly one below maxExp, so that any meal's drop experience
            // levels the restaurant up.
            user.AddExp(user.maxExp - 1);
            var drops = GameDirector.Instance.restaurant.dropEffectSpawner;

            // Waits up to 60 seconds of game time for the first coin. Chips must still be zero at
            // that point because nothing has been collected yet.
            GameLaunch.RunUntil(() => drops.GetOneGroundCoin() != null, 60f);
            var coin = drops.GetOneGroundCoin();
            Assert.True(user.info.chip == 0);
            Host.Touch(Camera.main.WorldToScreenPoint(coin.transform.position));
            // The gold is credited after the tap rather than in the same frame, so the test waits
            // for it instead of asserting at once.
            GameLaunch.RunUntil(() => user.info.chip == recipe.qualityPrice, 10f);
            Assert.False(coin.gameObject.activeSelf);
            Assert.Equal(recipe.qualityPrice.ToString(), GameLaunch.Panel<UIMainMenuPanel>().refTp_GoldNumber.text);

            // 一餐的经验（5）补满一级（100）：升到 2 级，余下的经验留到下一级，新菜谱的面板打开
            GameLaunch.RunUntil(() => GameLaunch.Panel<UIRestaurantLevelUpPanel>() != null, 5f);
            Assert.Equal(2, user.info.restaurantLv);
            // With 5 experience per meal and 1 point missing, 5 - 1 = 4 carries over into level 2.
            Assert.True(user.info.exp == recipe.qualityDropExp - 1);
            Assert.Equal("清蒸扇贝", GameLaunch.Panel<UIRestaurantLevelUpPanel>().refTp_FoodName.text);
            Assert.Empty(GameLaunch.exceptions);
        }
    }
}
