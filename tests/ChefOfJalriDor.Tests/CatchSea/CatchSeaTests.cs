/*
 * Plays full catch-sea rounds through the running game. Each test starts a new save, then reaches
 * the beach in one of two ways: through the main menu's new-recipe icon and the study button, or
 * by calling GameDirector.ToCatchSea directly. Arrive then waits until the missing-food panel is
 * opened. Seafood is tapped by turning its world position into a screen point for Host.Touch and
 * running two frames. Results are read back from panels, the pit's CDTimer and UserController.
 * Every test ends by asserting that no exception was logged since launch.
 */
using System.Linq;
using ChefOfJalriDor.UI;
using DORLABEX.View;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Games;
using JalriDor.ScriptTables;
using JalriDor.UIs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ChefOfJalriDor.Tests.CatchSea
{
    public class CatchSeaTests
    {
        // 主界面的新菜图标 → 新菜谱面板 →“研究”去赶海，直到海坑和缺失食材面板就绪
        static SeaPit ToBeach()
        {
            // NewGame has already waited for the main menu, so the new-recipe icon exists here;
            // only the first NewMenuIconItem under the container is used.
            GameLaunch.NewGame();
            GameLaunch.Panel<UIMainMenuPanel>().refNewMenuContainer.GetComponentInChildren<NewMenuIconItem>().OnButton_EnterCatchSea();
            var study = GameLaunch.Panel<UINewCookBookWindowPanel>();
            Assert.Equal("三文鱼刺身", study.refTp_FoodName.text);
            // UITap.Tap reports whether the tap landed; RunUntil repeats it once per 1/30 s step
            // until it does, and fails after 3 seconds.
            GameLaunch.RunUntil(() => UITap.Tap(study.refBtn_StudyCookBook.gameObject), 3f);
            return Arrive();
        }

        static SeaPit Arrive()
        {
            var director = GameDirector.Instance;
            // A panel that does not exist yet gives null, which never equals Opened, so frames
            // keep running until the panel is created and fully opened.
            GameLaunch.RunUntil(() => GameLaunch.Panel<UILackFoodListInfoPanel>()?.viewState == ViewScriptBase.State.Opened, 5f);
            Assert.Equal(GameStateId.CatchSea, director.stateMachine.GetCurrentStateId());
            return director.seaPit;
        }

        /// <summary>
        /// GetComponentsInChildren without an argument skips inactive objects, so only active
        /// seafood under seafoodRoot is returned.
        /// </summary>
        static Seafood[] Seafoods(SeaPit pit) => pit.seafoodRoot.GetComponentsInChildren<Seafood>();

        static void Tap(Seafood seafood)
        {
            // The two frames after the touch are part of what later checks measure; the wrong-tap
            // test allows 2 to 2.1 seconds lost, including these frames.
            Host.Touch(Camera.main.WorldToScreenPoint(seafood.transform.position));
            Host.Frame();
            Host.Frame();
        }

        static float TimeLeft(SeaPit pit) => pit.GetComponent<CDTimer>().GetTimeLeft();

        static void BackToRestaurant(GameObject button)
        {
            // The tap is retried until it lands, then the test waits for the main menu to reopen
            // before checking state.
            GameLaunch.RunUntil(() => UITap.Tap(button), 5f);
            GameLaunch.RunUntil(() => GameLaunch.Panel<UIMainMenuPanel>()?.viewState == ViewScriptBase.State.Opened, 5f);
            Assert.Equal(GameStateId.Restaurant, GameDirector.Instance.stateMachine.GetCurrentStateId());
            // Uses == rather than Assert.Null so that UnityEngine.Object's equality treats a
            // destroyed SeaPit as null.
            Assert.True(GameDirector.Instance.seaPit == null);
            Assert.Null(GameLaunch.Panel<UILackFoodListInfoPanel>());
            // 回来的主界面照常刷新
            UserController.Instance.AddChip(7);
            Assert.Equal(UserController.Instance.info.chip.ToString(), GameLaunch.Panel<UIMainMenuPanel>().refTp_GoldNumber.text);
        }

        [Fact]
        public void TappingEveryNeededSeafoodWinsAndLearnsTheRecipe()
        {
            var pit = ToBeach();
            var hud = GameLaunch.Panel<UILackFoodListInfoPanel>();
            // 三文鱼刺身：三文鱼 ×2、海带 ×1，另有扇贝、鱿鱼混在其中
            var names = hud.refFishNameRoot.GetComponentsInChildren<LackFoodSetter>().Select(s => s.m_foodName.text);
            // There is one slot per needed seafood, so the salmon appears twice.
            Assert.Equal(new[] { "三文鱼", "三文鱼", "海带" }, names);
            // At least one seafood in the pit is not a target, so a blind tap could miss.
            Assert.Contains(Seafoods(pit), s => !pit.CheckTarget(s));

            // The loop ends when the win panel appears; the 12-tap cap fails the test instead of
            // looping forever.
            for (int taps = 0; GameLaunch.Panel<UIStudyCookBookWinPanel>() == null; taps++)
            {
                Assert.True(taps < 12, "the round did not end");
                // Only targets whose collider is still enabled are picked, so seafood that has
                // already been dealt with is skipped; if none is found, the turn just waits.
                var seafood = Seafoods(pit).FirstOrDefault(s => pit.CheckTarget(s) && s.colliderBody.enabled);
                if (seafood != null)
                {
                    Tap(seafood);
                    // 抓到（没逃掉）的海鲜在展示面板上亮出名字
                    if (seafood.stateMachine.GetCurrentStateId() == SeafoodStateId.Catch)
                        Assert.Equal(seafood.conf.nickname, GameLaunch.Panel<UIViewShowSeafoodPanel>().refSeafoodName.text);
                }
                // 展示面板遮住海面，关掉后再点下一只
                GameLaunch.RunUntil(() => GameLaunch.Panel<UIViewShowSeafoodPanel>() == null, 5f);
                // One more second passes after the show panel closes before the next target is
                // picked.
                Host.Run(1f);
            }

            var win = GameLaunch.Panel<UIStudyCookBookWinPanel>();
            // The score is the ceiling of the time left, read once the win panel is open. For
            // example, 41.3 s left gives 42; min(42, 30) + 20 = 50 exp; the high score is 42 and
            // the label reads "42秒".
            float timeCeil = Mathf.Ceil(TimeLeft(pit));
            var recipe = UserController.Instance.GetCookbookById(1);
            Assert.Equal(CookbookStatus.AlreadyLearned, recipe.status);
            // 经验 = 剩余秒数（至多 maxExperience 30）+ 奖励经验 20；50 < 100，仍是一星
            Assert.Equal(Mathf.Min((int)timeCeil, 30) + 20, recipe.exp);
            Assert.Equal(1, recipe.lv);
            var stars = win.refNextStarLevel.GetComponentsInChildren<Image>().Select(i => i.sprite.name);
            // One full star and four empty ones match level 1 on a five-star row.
            Assert.Equal(new[] { "Icon_Star_Full", "Icon_Star_Empty", "Icon_Star_Empty", "Icon_Star_Empty", "Icon_Star_Empty" }, stars);
            Assert.Equal(timeCeil, UserController.Instance.GetTargetMenuHighScore(1));
            Assert.Equal(timeCeil + "秒", win.refTxt_score.text);
            Assert.True(win.refImg_NewScore.gameObject.activeSelf);
            // The handbook gains the ids of the recipe's target seafood (1 and 10, the same ids
            // the fallback test lists).
            Assert.Contains(1, UserController.Instance.info.handBookIds);
            Assert.Contains(10, UserController.Instance.info.handBookIds);

            BackToRestaurant(win.refBtn_ReturnRestaurant.gameObject);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void TheCountdownRunsOutAfterAnAdsExtraTimeAndTheRoundIsLost()
        {
            var pit = ToBeach();
            var hud = GameLaunch.Panel<UILackFoodListInfoPanel>();
            // The label shows the floor of the time left: 58.7 s shows "58". After launch and
            // arrival, between 58 and 60 seconds remain.
            Assert.Equal(Mathf.FloorToInt(TimeLeft(pit)).ToString(), hud.refTp_CountDown.text);
            Assert.InRange(TimeLeft(pit), 58f, 60f);
            Assert.False(hud.refBtn_AddTime.gameObject.activeSelf);

            // 剩 10 秒时出现加时按钮：看完激励视频加 30 秒
            GameLaunch.RunUntil(() => hud.refBtn_AddTime.gameObject.activeSelf, 60f);
            // The reading is taken when the button appears. The gain is allowed to fall between 29
            // and 30 seconds because frames run during the tap and the wait.
            float before = TimeLeft(pit);
            GameLaunch.RunUntil(() => UITap.Tap(hud.refBtn_AddTime.gameObject), 3f);
            GameLaunch.RunUntil(() => !hud.refBtn_AddTime.gameObject.activeSelf, 5f);
            Assert.InRange(TimeLeft(pit) - before, 29f, 30f);

            // The 45-second budget covers about 10 seconds left when the button appeared plus the
            // 30 seconds added.
            GameLaunch.RunUntil(() => GameLaunch.Panel<UIStudyCookBookLosePanel>() != null, 45f);
            var lose = GameLaunch.Panel<UIStudyCookBookLosePanel>();
            Assert.Equal("三文鱼刺身", lose.refTp_FoodName.text);
            // A loss adds no exp; 100 is level 1's threshold.
            Assert.Equal("0/100", lose.refTp_ExpProgress.text);
            var recipe = UserController.Instance.GetCookbookById(1);
            // The recipe stays AlreadyOwned, so a lost round does not count as learning it.
            Assert.Equal(CookbookStatus.AlreadyOwned, recipe.status);
            Assert.Equal(0, recipe.exp);

            BackToRestaurant(lose.refBtn_ReturnRestaurant.gameObject);

            // 再去一次：新的一局照样倒计时、列出食材
            GameDirector.Instance.ToCatchSea(UserController.Instance.GetCookbookById(1));
            pit = Arrive();
            hud = GameLaunch.Panel<UILackFoodListInfoPanel>();
            Host.Run(2f);
            Assert.Equal(Mathf.FloorToInt(TimeLeft(pit)).ToString(), hud.refTp_CountDown.text);
            // The third slot again shows the kelp, so the food list is rebuilt for the new round.
            Assert.Equal("海带", hud.refFishNameRoot.GetComponentsInChildren<LackFoodSetter>()[2].m_foodName.text);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void AWinThatRaisesTheRecipeLevelCountsOnToTheNextLevel()
        {
            GameLaunch.NewGame();
            var recipe = UserController.Instance.GetCookbookById(1);
            // The 60 exp given up front means the win's exp carries the recipe past the 100 needed
            // for level 2.
            UserController.Instance.AddCookbookExp(recipe, 60);
            GameDirector.Instance.ToCatchSea(recipe);
            Arrive();
            // Settles the round with true without any tapping; the test then expects the win
            // panel.
            GameController.Instance.QuickSettle.Emit(true);
            GameLaunch.RunUntil(() => GameLaunch.Panel<UIStudyCookBookWinPanel>() != null, 3f);
            var win = GameLaunch.Panel<UIStudyCookBookWinPanel>();

            // 120 帧的手机上：60 + 剩余 30 秒 = 90，奖励 20 升到二星；经验条走满 100 后向三星的 250 走
            Host.Run(10f, 1f / 120f);
            Assert.Equal(2, UserController.Instance.GetCookbookById(1).lv);
            Assert.EndsWith("/250", win.refTp_ExpProgress.text);
            // The total is 60 + 30 + 20 = 110 exp, and 110 / 250 = 0.44, the slider value on the
            // way to level 3.
            Assert.InRange(win.refExpSlider.value, 0.43f, 0.45f);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void TheSeaPitFallsBackToTheFirstRecipeAndItsSurfacePointsFindTheStone()
        {
            GameLaunch.NewGame();
            // 没给菜谱的海坑用 1 号菜谱（三文鱼刺身）
            var pit = Object.Instantiate(Resources.Load<SeaPit>("Prefabs/CatchSeaLevels/CatchSea_1"));
            pit.Initialize(null);
            Assert.Equal(1, pit.conf.id);
            // The targets come in slot order: two salmon (id 1) and one kelp (id 10).
            Assert.Equal(new[] { 1, 1, 10 }, pit.currentTargetSeafoods.Select(s => s.conf.id));

            // 石头下面挂着出生点：仍能取到它表面上的点
            var stone = Target.GetTargetsByType(TargetType.Stone).Single();
            Assert.True(stone.transform.childCount > 0);
            // The returned point's transform is the stone itself, not the child spawn point under
            // it.
            Assert.Same(stone.transform, Target.RandomGetSurfacePoint(TargetType.Stone).transform);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void AFoodSlotEmptiedAndRefilledShowsTheFoodAgain()
        {
            var pit = ToBeach();
            var setter = GameLaunch.Panel<UILackFoodListInfoPanel>().refFishNameRoot.GetComponentsInChildren<LackFoodSetter>()[2];
            var kelp = pit.currentTargetSeafoods[2];
            // 这一格抓完、没有下一个：收起；之后又轮到同一只海带：再亮出来
            GameController.Instance.onGameTargets.Emit(2, null, null);
            Host.Run(1f);
            Assert.Equal(0f, setter.m_foodName.transform.parent.localScale.x);

            bool shown = false;
            // Refilling with the same kelp runs the callback and restores the row's scale to 1.
            GameController.Instance.onGameTargets.Emit(2, kelp, () => shown = true);
            Host.Run(1f);
            Assert.True(shown);
            Assert.Equal("海带", setter.m_foodName.text);
            Assert.Equal(1f, setter.m_foodName.transform.parent.localScale.x);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void AWrongTapThroughTheSeaCostsTimeAndShowsTheFaultIcon()
        {
            var pit = ToBeach();
            // Squid (id 8) is one of the non-target seafood in this level.
            var squid = Seafoods(pit).First(s => s.conf.id == 8);
            float before = TimeLeft(pit);

            Tap(squid);

            // 点到海面：扣 lostTime 2 秒（另有两帧的流逝）
            Assert.InRange(before - TimeLeft(pit), 2f, 2.1f);
            // Takes the first FloatingTipsSchedule found in the scene.
            var fault = UnityEngine.Object.FindObjectOfType<FloatingTipsSchedule>().m_floatingFault;
            Assert.True(fault.gameObject.activeSelf);
            Assert.True(fault.IconA.gameObject.activeSelf);
            // A wrong tap catches nothing, so no show panel opens.
            Assert.Null(GameLaunch.Panel<UIViewShowSeafoodPanel>());
            Assert.Empty(GameLaunch.exceptions);
        }
    }
}
