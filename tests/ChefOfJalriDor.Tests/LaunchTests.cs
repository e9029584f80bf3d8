/*
 * Starts the game through GameLaunch and checks what a start, a restart and the save file produce:
 * the HUD after a new game, progress restored after pausing and relaunching, save queries that
 * return the loaded objects, offline revenue after an hour away, a new game from an unreadable
 * save, mute applied before the first sounds, and reloading the active scene. Most tests change
 * state after a new game, pause the app and relaunch to see what came back.
 */
using System;
using System.Globalization;
using System.IO;
using ChefOfJalriDor.UI;
using DORLABEX.UI;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Games;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace ChefOfJalriDor.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void NewGameReachesTheRestaurantWithTheHud()
        {
            // With the guide on, the guide panel opens over the HUD of a new game.
            GameLaunch.NewGame(guide: true);

            var hud = GameLaunch.Panel<UIMainMenuPanel>();
            Assert.Equal("LV.1", hud.refTp_Level.text);
            Assert.Equal("0", hud.refTp_GoldNumber.text);
            Assert.Null(GameLaunch.Panel<UILauncherPanel>());
            Assert.NotNull(GameDirector.Instance.restaurant);
            Assert.NotNull(GameLaunch.Panel<UINewPlayerGuideWindowPanel>());
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void SaveIsRestoredOnTheNextStart()
        {
            GameLaunch.NewGame();
            var user = UserController.Instance;
            // Adding the exp the current level needs takes the restaurant from level 1 to 2.
            user.AddExp(user.levelInfo.experience);
            user.AddChip(1234);
            // Table state 3 set here is read back at index 2 of DiningTableState.
            user.SetDiningTableState(3);
            var recipe = user.GetCookbooksByStatus(CookbookStatus.AlreadyOwned)[0];
            // Five cookbook exp is enough to learn the first owned recipe, as the status check
            // after the relaunch shows.
            user.AddCookbookExp(recipe, 5);
            // Focus loss and then pause, as when the player leaves the app; everything set above
            // must survive into the relaunch.
            Host.ApplicationFocus(false);
            Host.ApplicationPause(true);

            GameLaunch.Relaunch();
            user = UserController.Instance;
            Assert.Equal(2, user.info.restaurantLv);
            Assert.True(user.info.chip == 1234);
            Assert.True(user.DiningTableState[2]);
            Assert.Equal(CookbookStatus.AlreadyLearned, user.GetCookbookById(recipe.id).status);
            var hud = GameLaunch.Panel<UIMainMenuPanel>();
            Assert.Equal("LV.2", hud.refTp_Level.text);
            Assert.Equal(user.info.chip.ToString(), hud.refTp_GoldNumber.text);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void SaveQueriedFirstKeepsItsValues()
        {
            GameLaunch.NewGame();
            UserController.Instance.AddChip(1234);
            Host.ApplicationPause(true);

            // 像 GameController 那样打开同一个存档，先 Query 再读
            var save = new SaveData("gameData.sav", new string('0', 32), false);
            // Each query fills its out value and the matching property must return that same
            // instance, so querying first does not swap in another object; the 1234 chips show the
            // values came from the saved game.
            Assert.True(save.gameSettingsQuery(out var settings) && settings.musicOn);
            Assert.Same(settings, save.gameSettings);
            Assert.True(save.historyVersionQuery(out var history));
            Assert.Same(history, save.historyVersion);
            Assert.True(save.isInitQuery(out bool isInit) && isInit);
            Assert.True(save.isInit);
            Assert.True(save.TutorialsQuery(out var tutorials));
            Assert.Same(tutorials, save.Tutorials);
            Assert.True(save.userInfoQuery(out var info) && info.chip == 1234);
            Assert.Same(info, save.userInfo);
            Assert.True(save.versionQuery(out var version));
            // version is compared by value rather than by instance.
            Assert.Equal(version, save.version);
        }

        [Fact]
        public void AnHourAwayOffersTheOfflineRevenue()
        {
            GameLaunch.NewGame();
            Host.ApplicationFocus(false);
            // The logout time is stored as text in the current culture's format, one hour before
            // now.
            UserController.Instance.info.logoutTime = DateTime.UtcNow.AddHours(-1).ToString(CultureInfo.CurrentCulture);
            Host.ApplicationPause(true);

            GameLaunch.Relaunch();
            GameLaunch.RunUntil(() => GameLaunch.Panel<UIOfflineRevenuePanel>() != null, 3f);
            var panel = GameLaunch.Panel<UIOfflineRevenuePanel>();
            // 基础奖励 100 × 离线小时数 × 10
            Assert.Equal("1K", panel.refTp_GoldCount.text);
            GameLaunch.RunUntil(() => UITap.Tap(panel.refBtn_Take.gameObject), 3f);
            Assert.True(UserController.Instance.info.chip.TryGetFloat(out float chip));
            // One hour away gives 1000, shown as "1K"; the range allows for the little more than
            // an hour that has passed by the time the reward is taken.
            Assert.InRange(chip, 1000f, 1001f);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void AnUnreadableSaveStartsANewGame()
        {
            GameLaunch.NewGame();
            UserController.Instance.AddChip(50);
            Host.ApplicationPause(true);
            // Overwrites the save with text that cannot be read as one.
            File.WriteAllText(Path.Combine(GameLaunch.dataDir, "gameData.sav"), "not a save");

            GameLaunch.Relaunch();
            // The relaunch falls back to a new game: level 1 and no chips, not the 50 added
            // before.
            Assert.Equal(1, UserController.Instance.info.restaurantLv);
            Assert.True(UserController.Instance.info.chip == 0);
        }

        [Fact]
        public void MuteSetBeforeTheFirstSoundsHolds()
        {
            // 静音在音乐和音效第一次播放之前就定下了
            GameLaunch.NewGame(() => AudioController.Instance.SetAllMute(true));
            // The background music player is a clone under the audio controller; it must be
            // playing and still muted.
            var music = AudioController.Instance.transform.Find("BgMusicPlayer(Clone)").GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            Assert.True(music.mute);
            // An effect played after the launch must come out muted as well.
            AudioController.Instance.PlayEffectSound(UIKitSettings.defaultSetting.catchSeafoodWrong);
            Assert.True(AudioController.Instance.transform.Find("EffectSoundPlayer(Clone)").GetComponent<AudioSource>().mute);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void ReloadingTheSceneLoadsTheActiveOne()
        {
            GameLaunch.NewGame();
            string unloading = null, loaded = null;
            bool called = false;
            GameController.Instance.OnSceneLoad.Add(name => unloading = name);
            GameController.Instance.OnSceneLoadOver.Add(name => loaded = name);
            // Called with only a callback, LoadScene reloads the active scene; one frame is enough
            // for the callback and both events, each receiving "Main".
            GameController.Instance.LoadScene(() => called = true);
            Host.Frame();
            Assert.True(called);
            Assert.Equal("Main", unloading);
            Assert.Equal("Main", loaded);
        }
    }
}
