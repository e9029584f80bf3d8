/*
 * Plays the recipe panels through the running game: putting a learned recipe on sale from the
 * kitchen and replacing it from the hand book, studying a new recipe from the HUD icon and the
 * hand book, and the level-up panel that names a new recipe. Tap retries a tap until it lands,
 * Opened waits for a panel to finish opening, and Analytics gathers logged events so tests can
 * check what was reported.
 */
using System.Collections.Generic;
using System.Linq;
using ChefOfJalriDor.UI;
using DORLABEX.View;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Games;
using JalriDor.ScriptTables;
using JalriDor.UIs;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace ChefOfJalriDor.Tests.Panels
{
    public class RecipePanelTests
    {
        static void Tap(Component button)
        {
            // UITap.Tap reports whether the tap landed, so this keeps trying for up to three
            // seconds.
            GameLaunch.RunUntil(() => UITap.Tap(button.gameObject), 3f);
        }

        static T Opened<T>() where T : ViewScriptBase
        {
            // The panel may not exist yet, so the null check keeps the wait going until it is
            // created and fully opened.
            GameLaunch.RunUntil(() => GameLaunch.Panel<T>()?.viewState == ViewScriptBase.State.Opened, 3f);
            return GameLaunch.Panel<T>();
        }

        // SDK 日志服务收到的打点（"[LightGame] 事件 json"）
        static List<string> Analytics()
        {
            // The returned list keeps filling as later events are logged, so a test reads it after
            // acting.
            var events = new List<string>();
            Host.onLog += (type, message) =>
            {
                if (message.StartsWith("[LightGame] "))
                    events.Add(message);
            };
            return events;
        }

        [Fact]
        public void ARecipeGoesOnSaleThenIsReplacedFromTheHandBook()
        {
            GameLaunch.NewGame();
            var events = Analytics();
            var user = UserController.Instance;
            var salmon = user.GetCookbookById(1);
            // 赶海胜利学会菜谱，结算面板回到餐馆
            user.AddCookbookExp(salmon, 5);
            GameDirector.Instance.ToRestaurant();
            var hud = Opened<UIMainMenuPanel>();

            // The card for the Tatoo cook type is the slot this recipe sells in; with nothing on
            // sale it shows the add-dish label.
            var card = FoodItem.AllFoodItemList.Single(f => f.m_CustomCookType == CookbookType.Tatoo);
            Assert.Equal("添加菜品", card.m_FoodPrice.text);
            Tap(card.m_KitchenBtn);
            var list = Opened<UIOnSaleFoodListPanel>();
            var row = list.GetItemByMenuInfo(salmon);
            Assert.Equal("售价：10", row.m_Price.text);
            Tap(row.m_onSaleBtn);
            // Tapping on-sale moves the recipe to AlreadyOnSale and swaps the row's button for its
            // on-sale label.
            Assert.Equal(CookbookStatus.AlreadyOnSale, user.GetCookbookById(1).status);
            Assert.True(row.m_OnSaleLabel.gameObject.activeSelf);
            Assert.False(row.m_onSaleBtn.gameObject.activeSelf);
            Assert.Equal("上架成功", Opened<UITipsPanel>().refTp_TipsTxt.text);
            // 提示播完自己的动画就关上
            GameLaunch.RunUntil(() => GameLaunch.Panel<UITipsPanel>() == null, 3f);
            // Once on sale, the card shows the price per serving, 10, behind a sprite.
            Assert.Equal("<sprite index=1>10/单", card.m_FoodPrice.text);
            Tap(list.refButton_Close);
            // list compares equal to null through Unity's equality once the closed panel is
            // destroyed.
            GameLaunch.RunUntil(() => list == null, 3f);

            // 升到 3 级得到金枪鱼刺身，学会后在图鉴里“升级”，替换在售的三文鱼刺身
            user.AddExp(user.maxExp);
            // Each call adds the maxExp current at that moment, so the two calls raise the
            // restaurant by two levels.
            user.AddExp(user.maxExp);
            var tuna = user.GetCookbookById(4);
            user.AddCookbookExp(tuna, 5);
            // These 1000 chips pay the study cost checked at the end.
            user.AddChip(1000);
            Tap(hud.refBtn_HandBook);
            var item = Opened<UIFoodHandBookPanel>().GetComponentsInChildren<HandBookItem>().Single(i => i.Id == 4);
            // A learned recipe whose slot already sells a dish offers the upgrade label.
            Assert.Equal("升级", item.m_ConfirmBtn.GetComponentInChildren<TextMeshProUGUI>().text);
            Tap(item.m_ConfirmBtn);
            var food = Opened<UIOnSaleFoodPanel>();
            Assert.Equal("金枪鱼刺身", food.refTp_FoodName.text);
            // The tips part tells that another dish is already on sale in this slot.
            Assert.True(food.refPanel_HadTips.gameObject.activeSelf);
            Tap(food.refBtn_ReplaceOnSaleFood);
            list = Opened<UIOnSaleFoodListPanel>();
            Tap(list.GetItemByMenuInfo(tuna).m_onSaleBtn);
            Assert.Equal(CookbookStatus.AlreadyOnSale, user.GetCookbookById(4).status);
            // Replacing puts tuna on sale and returns salmon to learned; the card price goes from
            // 10 to 40.
            Assert.Equal(CookbookStatus.AlreadyLearned, user.GetCookbookById(1).status);
            Assert.Equal("替换成功", GameLaunch.Panel<UITipsPanel>().refTp_TipsTxt.text);
            Assert.Equal("<sprite index=1>40/单", card.m_FoodPrice.text);
            // The replace event names 4 as the new menu and 1 as the old one.
            Assert.Contains(events, e => e.StartsWith("[LightGame] game_replace") && e.Contains("\"new_menu_id\":\"4\"") && e.Contains("\"old_menu_id\":\"1\""));
            Tap(list.refButton_Close);

            // 菜谱提升：花研究费去赶海
            Tap(food.refBtn_StudyCookBook);
            Assert.True(user.info.chip == 1000 - tuna.StudyCost);
            Assert.Equal(GameStateId.Loading, GameDirector.Instance.stateMachine.GetCurrentStateId());
            Assert.Equal(GameStateId.CatchSea, GameDirector.Instance.toGameStateId);
            Assert.Equal(4, GameDirector.Instance.catchSeaMenuInfo.id);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void TheNewRecipeIsStudiedFromTheHudIconAndTheHandBook()
        {
            GameLaunch.NewGame();
            var user = UserController.Instance;
            // Unlocking the hand book entry for id 1 puts one new-recipe icon on the HUD.
            user.UnlockHandBookById(1);
            var hud = GameLaunch.Panel<UIMainMenuPanel>();
            // The first AudioSource under the audio controller is the background music player.
            var music = AudioController.Instance.GetComponentInChildren<AudioSource>();
            Assert.Equal("bgm_restaurant", music.clip.name);
            Assert.True(music.isPlaying);

            var icon = hud.refNewMenuContainer.GetComponentsInChildren<NewMenuIconItem>().Single();
            Tap(icon);
            var window = Opened<UINewCookBookWindowPanel>();
            Assert.Equal("三文鱼刺身", window.refTp_FoodName.text);
            // A recipe that was just unlocked starts at 0 of 100 exp.
            Assert.Equal("0/100", window.refTp_FoodExpProgress.text);
            Tap(window.refBtn_Close);
            GameLaunch.RunUntil(() => window == null, 3f);

            // Tapped once without retrying, since the sound objects are looked up right after.
            UITap.Tap(hud.refBtn_HandBook.gameObject);
            // 按钮音效：按下与点击各生成一个音效物体
            Assert.NotNull(GameObject.Find("SndPressButton(Clone)"));
            Assert.NotNull(GameObject.Find("SndClickButton(Clone)"));
            var handBook = Opened<UIFoodHandBookPanel>();
            Tap(handBook.refBtn_FoodsView);
            Assert.True(handBook.refContent_Food.gameObject.activeSelf);
            var seafood = handBook.refContent_Food.GetComponentsInChildren<FoodsInfoItem>();
            // Only salmon is discovered; every other entry shows the undiscovered name.
            Assert.Single(seafood, s => s.m_foodsName.text == "三文鱼" && s.m_Desc.text == "喜欢冷水，常常成群游动。");
            Assert.Equal(seafood.Length - 1, seafood.Count(s => s.m_foodsName.text == "未发现"));
            // 再刷新一组：每种海鲜仍只列一次
            handBook.refContent_Food.GetComponentsInChildren<FoodsTypeGroup>()[0].Refresh();
            Host.Frame();
            Assert.Equal(seafood.Length, handBook.refContent_Food.GetComponentsInChildren<FoodsInfoItem>().Length);
            Tap(handBook.refBtn_MenuView);
            var item = handBook.GetNewItem();
            Assert.Equal("研究", item.m_ConfirmBtn.GetComponentInChildren<TextMeshProUGUI>().text);
            Tap(item.m_ConfirmBtn);
            window = Opened<UINewCookBookWindowPanel>();
            // Opening the study window from the hand book closes the hand book.
            Assert.Null(GameLaunch.Panel<UIFoodHandBookPanel>());
            Tap(window.refBtn_StudyCookBook);
            Assert.Equal(GameStateId.Loading, GameDirector.Instance.stateMachine.GetCurrentStateId());
            Assert.Equal(GameStateId.CatchSea, GameDirector.Instance.toGameStateId);
            Assert.Equal(1, GameDirector.Instance.catchSeaMenuInfo.id);
            Assert.NotNull(GameLaunch.Panel<UICutScenePopPanel>());
            // Studying a new recipe costs nothing here: the chips stay at 0.
            Assert.True(user.info.chip == 0);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void ALevelUpShowsItsNewRecipe()
        {
            GameLaunch.NewGame();
            var events = Analytics();
            var user = UserController.Instance;
            user.AddExp(user.maxExp);

            // Going from level 1 to 2 opens the level-up panel, which names the new recipe,
            // steamed scallops.
            var panel = Opened<UIRestaurantLevelUpPanel>();
            Assert.Equal("清蒸扇贝", panel.refTp_FoodName.text);
            Assert.Contains(events, e => e.StartsWith("[LightGame] game_levelup") && e.Contains("\"level\":\"2\""));
            var hud = GameLaunch.Panel<UIMainMenuPanel>();
            Assert.Equal("LV.2", hud.refTp_Level.text);
            Tap(panel.refBtn_Confirm);
            GameLaunch.RunUntil(() => panel == null, 3f);
            // After confirming, the HUD marks a new recipe and lists two new-recipe icons.
            Assert.True(hud.refImg_NewIcon.gameObject.activeSelf);
            Assert.Equal(2, hud.refNewMenuContainer.GetComponentsInChildren<NewMenuIconItem>().Length);
            Assert.Empty(GameLaunch.exceptions);
        }
    }
}
