/*
 * Checks that buying a locked dining table through its button is refused while the player has less
 * than its unlock cost, and that paying it unlocks the table and adds its chairs.
 */
using JalriDor.Controllers;
using JalriDor.Games;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace ChefOfJalriDor.Tests
{
    public class BuyTableTests
    {
        [Fact]
        public void TheBuyButtonUnlocksTheTableForItsCostAndRefusesWithoutGold()
        {
            GameLaunch.NewGame();
            var user = UserController.Instance;
            var tables = GameDirector.Instance.restaurant.tableSpawmer;
            // Table index 2 starts locked, with four chairs in the restaurant.
            var table = DiningTable.diningTables[2];
            Assert.Equal(4, tables.totalChairCount);
            Assert.False(table.isUnlock);
            var button = table.GetBtnBuyTable();
            Assert.Equal(table._unlockCost.ToString(), button.m_CostTxt.text);

            // 金币不够：按钮不可点，桌子仍锁着
            user.AddChip(table._unlockCost - 1);
            Assert.False(button.m_BuyBtn.button.interactable);
            // The tap itself lands, but with the button not interactable nothing is bought.
            Assert.True(UITap.Tap(button.m_BuyBtn.gameObject));
            Host.Run(1f);
            Assert.False(table.isUnlock);
            Assert.True(user.info.chip == table._unlockCost - 1);

            // One chip short plus 51 leaves 50 over the cost, which is what remains after buying.
            user.AddChip(51);
            Assert.True(UITap.Tap(button.m_BuyBtn.gameObject));
            Assert.True(user.info.chip == 50);
            GameLaunch.RunUntil(() => table.isUnlock, 2f);
            // The unlocked table takes the chair count from 4 to 6 and is recorded in
            // DiningTableState.
            Assert.Equal(6, tables.totalChairCount);
            Assert.True(user.DiningTableState[2]);
            Assert.False(button.gameObject.activeSelf);
            Assert.Empty(GameLaunch.exceptions);
        }
    }
}
