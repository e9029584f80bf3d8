/*
 * Covers the NPC upgrade panels. The first test grants exactly the chef and sea catcher upgrade
 * prices, opens the kitchen panel from the recipe's menu card, buys both upgrades and checks
 * levels, chips, cook times and labels. Two more tests open the shared NPC upgrade panel by
 * touching the NPC in the world. One buys a sea catcher level until the player can no longer
 * afford another. The other shows a chef raised to the top level, where the panel reports the
 * optimal state and the button stays disabled.
 */
using ChefOfJalriDor.UI;
using JalriDor.Controllers;
using JalriDor.Games;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace ChefOfJalriDor.Tests
{
    public class UpgradeTests
    {
        [Fact]
        public void TheKitchenPanelLevelsTheChefAndTheSeaCatcherUpForTheirCost()
        {
            var recipe = GameLaunch.NewGameWithRecipeOnSale();
            var user = UserController.Instance;
            var chef = Chef.chefs.Find(c => c.cookbookType == recipe.cookbookType);
            var catcher = SeaCatcher.seaCatchers.Find(s => s.cookbookType == recipe.cookbookType);
            var chefCost = chef.conf.chefUpPrice;
            var catcherCost = catcher.conf.fisherManUpPrice;
            // Grants exactly the sum of both prices, so chips end at zero after the two purchases
            // and the next chef upgrade cannot be afforded.
            user.AddChip(chefCost + catcherCost);

            var card = FoodItem.AllFoodItemList.Find(f => f.m_CustomCookType == recipe.cookbookType);
            // The tap is retried until it reports a hit, with a limit of 3 seconds.
            GameLaunch.RunUntil(() => UITap.Tap(card.m_KitchenBtn.gameObject), 3f);
            var panel = GameLaunch.Panel<UIKitchenAreaPanel>();
            // At level 1 the cook time is 10 s, and the next level takes 1 s off it, so 10 becomes
            // 9.
            Assert.Equal("制作时间：10秒", panel.refTp_ChefMakeTime.text);
            Assert.Equal("升级后 -1", panel.refTp_ChefNextMakeTime.text);

            GameLaunch.RunUntil(() => UITap.Tap(panel.refBtn_ChefLevelUp.gameObject), 3f);
            Assert.Equal(2, user.GetChefLv(recipe.cookbookType));
            // Only the chef's price has been taken, so the sea catcher's price is what is left.
            Assert.True(user.info.chip == catcherCost);
            Assert.Equal(9f, user.GetChefCookTime(chef.conf.cookAbility, recipe.difficulty));
            Assert.Equal("制作时间：9秒", panel.refTp_ChefMakeTime.text);

            Assert.True(UITap.Tap(panel.refBtn_FishingManLevelUp.gameObject));
            Assert.Equal(2, user.GetSeaCatcherLv(recipe.cookbookType));
            Assert.True(user.info.chip == 0);
            Assert.Equal(9f, user.GetSeaCatcherReadyTime(catcher.conf.fishingAbility, recipe.difficulty));
            // The sea catcher's time label uses the same "制作时间" format as the chef's.
            Assert.Equal("制作时间：9秒", panel.refTp_FishingManMakeTime.text);

            // 没钱升下一级：按钮不可点
            Assert.False(panel.refBtn_ChefLevelUp.button.interactable);
            Assert.Empty(GameLaunch.exceptions);
        }
    
        [Fact]
        public void TappingTheSeaCatcherOpensItsUpgradePanel()
        {
            var recipe = GameLaunch.NewGameWithRecipeOnSale();
            var user = UserController.Instance;
            var catcher = SeaCatcher.seaCatchers.Find(s => s.cookbookType == recipe.cookbookType);
            user.AddChip(catcher.conf.fisherManUpPrice);

            // 点赶海人：打开他的升级面板
            Host.Touch(Camera.main.WorldToScreenPoint(catcher.transform.position));
            // Two frames give the touch and the panel opening time to run before the panel is
            // looked up.
            Host.Frame();
            Host.Frame();
            var panel = GameLaunch.Panel<UINpcUpgradePanel>();
            Assert.Equal("升级备料员", panel.refTp_UpgradeLabel.text);
            Assert.Equal("制作时间：10秒", panel.refTp_MakeTime.text);
            // The can't-buy notice stays hidden while the chips cover the upgrade price.
            Assert.False(panel.refTp_CantBuy.gameObject.activeSelf);

            GameLaunch.RunUntil(() => UITap.Tap(panel.refBtn_LevelUp.gameObject), 3f);
            Assert.Equal(2, user.GetSeaCatcherLv(recipe.cookbookType));
            Assert.True(user.info.chip == 0);
            Assert.Equal("当前等级：2", panel.refTp_NPCLevel.text);
            Assert.Equal("制作时间：9秒", panel.refTp_MakeTime.text);
            // The cost label still shows conf.fisherManUpPrice after the upgrade. Because chips
            // are now zero, the can't-buy notice is shown.
            Assert.Equal(catcher.conf.fisherManUpPrice.ToString(), panel.refTp_UpgradeCost.text);
            Assert.True(panel.refTp_CantBuy.gameObject.activeSelf);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void AChefAtTheTopLevelShowsTheOptimalStateAndCannotLevelUp()
        {
            var recipe = GameLaunch.NewGameWithRecipeOnSale();
            var user = UserController.Instance;
            var chef = Chef.chefs.Find(c => c.cookbookType == recipe.cookbookType);
            // Each pass adds exactly the current level's chef price and then raises the level
            // directly, stopping when IsChefMaxLevel holds.
            while (!user.IsChefMaxLevel(recipe.cookbookType))
            {
                user.AddChip(user.GetChefInfo(recipe.cookbookType).chefUpPrice);
                user.AddChefLv(recipe.cookbookType);
            }

            Host.Touch(Camera.main.WorldToScreenPoint(chef.transform.position));
            Host.Frame();
            Host.Frame();
            var panel = GameLaunch.Panel<UINpcUpgradePanel>();
            Assert.Equal("升级厨师", panel.refTp_UpgradeLabel.text);
            Assert.Equal("当前已达最优状态", panel.refTp_NextMakeTime.text);
            Assert.Equal("Max", panel.refTp_UpgradeCost.text);
            Assert.False(panel.refBtn_LevelUp.button.interactable);
            // 金币变动后仍是满级：按钮不可点
            user.AddChip(100);
            Assert.False(panel.refBtn_LevelUp.button.interactable);
            Assert.Empty(GameLaunch.exceptions);
        }
    }
}
