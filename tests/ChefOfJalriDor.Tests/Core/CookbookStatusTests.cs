/*
 * Walks one recipe through its status steps without launching the game. Only data is initialised,
 * for the "ganhaiA" key, against a fresh temporary data directory and a bare GameController. The
 * single owned recipe becomes learned once it gains exp (5 here), and it leaves the learned list
 * once it is put on sale.
 */
using System;
using System.IO;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Managers;
using UnityEngine;
using Xunit;

namespace ChefOfJalriDor.Tests.Core
{
    public class CookbookStatusTests
    {
        [Fact]
        public void RecipeMovesFromOwnedToLearnedToOnSale()
        {
            Host.Reset();
            Environment.SetEnvironmentVariable("CHEF_DATA_DIR", Directory.CreateTempSubdirectory("chef").FullName);
            GameController.Instance = new GameObject("GameController").AddComponent<GameController>();
            DataManager.Instance.InitData("ganhaiA");
            var user = UserController.Instance;

            // 1级餐厅获得1级菜谱：三文鱼刺身
            var owned = Assert.Single(user.GetCookbooksByStatus(CookbookStatus.AlreadyOwned));
            Assert.Equal("三文鱼刺身", owned.recipeName);
            Assert.Null(user.GetOnsaleMenuInfo(owned.cookbookType));

            user.AddCookbookExp(owned, 5);
            Assert.Empty(user.GetCookbooksByStatus(CookbookStatus.AlreadyOwned));
            Assert.Equal(owned.id, Assert.Single(user.GetCookbooksByStatus(CookbookStatus.AlreadyLearned)).id);

            // SetCookbookOnsale returns false here, yet the lines after it show the recipe did go
            // on sale for its cookbookType.
            Assert.False(user.SetCookbookOnsale(owned));
            Assert.Equal(owned.id, user.GetOnsaleMenuInfo(owned.cookbookType).id);
            Assert.Empty(user.GetCookbooksByStatus(CookbookStatus.AlreadyLearned));
        }
    }
}
