/*
 * Drives the hidden debug panel from the main menu. EnterPassword taps the level frame and the
 * gold icon in the 121121 order to reveal the password box, then types a password and confirms. A
 * wrong password leaves the box open with an error message and no panel, while the configured
 * m_DebugPwd opens UIDebugPanel. The second test works through the panel's buttons in the
 * restaurant, then enters a catch-sea round with the panel still open to pause the timer, add a
 * second and force a win.
 */
using ChefOfJalriDor.UI;
using DORLABEX.Advertisement;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Games;
using JalriDor.Managers;
using OmniSARTechnologies.LiteFPSCounter;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace ChefOfJalriDor.Tests.Guide
{
    public class DebugPanelTests
    {
        // 主界面的等级(1)与金币(2)按 121121 点出密码框，再输入密码确认（输入框的文字组件显示所输入的文字）
        static UIMainMenuPanel EnterPassword(string password)
        {
            var hud = GameLaunch.Panel<UIMainMenuPanel>();
            // The box must start hidden, so a second call needs the caller to hide it first, as
            // the first test does before retrying.
            Assert.False(hud.refPasswardInputView.gameObject.activeInHierarchy);
            foreach (char c in "121121")
                Assert.True(UITap.Tap((c == '1' ? hud.refLevelFrame : hud.refImg_Gold).gameObject));
            Assert.True(hud.refPasswardInputView.gameObject.activeInHierarchy);
            // The password is written straight into the same text component that later shows the
            // error message.
            hud.refTxt_inputPwd.text = password;
            Assert.True(UITap.Tap(hud.refBtn_ConfirmInput.gameObject));
            Host.Frame();
            return hud;
        }

        [Fact]
        public void OnlyTheRightPasswordOpensTheDebugPanel()
        {
            GameLaunch.NewGame();
            var hud = EnterPassword("1234");
            Assert.Equal("密码错误!  请重新输入", hud.refTxt_inputPwd.text);
            Assert.True(hud.refPasswardInputView.gameObject.activeInHierarchy);
            Assert.Null(GameLaunch.Panel<UIDebugPanel>());

            hud.refPasswardInputView.gameObject.SetActive(false);
            EnterPassword(DataManager.Instance.m_GameSetting.m_DebugPwd);
            Assert.False(hud.refPasswardInputView.gameObject.activeInHierarchy);
            Assert.NotNull(GameLaunch.Panel<UIDebugPanel>());
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void DebugPanelButtonsDoWhatTheySay()
        {
            GameLaunch.NewGame();
            EnterPassword(DataManager.Instance.m_GameSetting.m_DebugPwd);
            GameLaunch.RunUntil(() => GameLaunch.Panel<UIDebugPanel>()?.viewState == DORLABEX.View.ViewScriptBase.State.Opened, 3f);
            var panel = GameLaunch.Panel<UIDebugPanel>();
            var user = UserController.Instance;
            // The button container stays hidden until DebugOn is tapped.
            Assert.False(panel.refContainer.gameObject.activeSelf);
            Assert.Equal("ganhaiA", panel.refTxt_abTestKey.text);
            Assert.Equal("True", panel.refTxt_isABTestEnabled.text);

            // Each tap is retried for up to 3 seconds until it lands.
            void Tap(DORLABEX.UI.UIButtonProxy button) => GameLaunch.RunUntil(() => UITap.Tap(button.gameObject), 3f);
            Tap(panel.refBtn_DebugOn);
            Assert.True(panel.refContainer.gameObject.activeSelf);

            Tap(panel.refBtn_GetGold);
            // GetGold leaves chips whose ToString gives "100K", and the panel shows the same
            // string.
            Assert.Equal("100K", user.info.chip.ToString());
            Assert.Equal(user.info.chip.ToString(), panel.refTxt_GoldCount.text);
            Tap(panel.refBtn_UpgradeLevel);
            Assert.Equal(2, user.info.restaurantLv);
            Assert.Equal("2", panel.refTxt_PlayerLevel.text);

            Tap(panel.refBtn_AddTimeSpeed);
            // One add and one subtract move the time scale by 0.2 each way, compared to 3
            // decimals.
            Assert.Equal(1.2f, Time.timeScale, 3);
            Assert.Equal("1.2", panel.refTxt_GameSpeed.text);
            Tap(panel.refBtn_SubTimeSpeed);
            Assert.Equal(1f, Time.timeScale, 3);

            Tap(panel.refAdsButton);
            // Relaunch clears FastForward, so turning it on here does not carry over into other
            // tests.
            Assert.True(AdService.current.FastForward);
            Assert.Equal("开", panel.refTxt_adsState.text);
            Tap(panel.refBtn_InfoButton);
            Assert.True(Object.FindObjectOfType<LiteFPSCounter>().isActiveAndEnabled);
            Assert.Equal("开", panel.refTxt_fpsState.text);

            Tap(panel.refBtnClose);
            Assert.False(panel.refContainer.gameObject.activeSelf);

            // 赶海时：暂停倒计时、加一秒、直接赢
            GameDirector.Instance.ToCatchSea(user.GetCookbookById(1));
            GameLaunch.RunUntil(() => GameLaunch.Panel<UILackFoodListInfoPanel>()?.viewState == DORLABEX.View.ViewScriptBase.State.Opened, 5f);
            // The same panel instance is still open after the switch to catch-sea.
            Assert.Same(panel, GameLaunch.Panel<UIDebugPanel>());
            var timer = GameDirector.Instance.seaPit.GetComponent<CDTimer>();
            // DebugOn is tapped again because closing hid the container.
            Tap(panel.refBtn_DebugOn);
            Tap(panel.refBtn_TimePause);
            Assert.Equal("暂停", panel.refTxt_TimeState.text);
            float left = timer.GetTimeLeft();
            Host.Run(2f);
            // While paused, two seconds pass with the time left exactly unchanged.
            Assert.Equal(left, timer.GetTimeLeft());
            Tap(panel.refBtn_AddTimeLeft);
            Assert.Equal(left + 1f, timer.GetTimeLeft(), 3);
            Tap(panel.refBtn_Win);
            // Win ends the round through the normal win path, so the recipe becomes learned.
            GameLaunch.RunUntil(() => GameLaunch.Panel<UIStudyCookBookWinPanel>() != null, 5f);
            Assert.Equal(CookbookStatus.AlreadyLearned, user.GetCookbookById(1).status);
            Assert.Empty(GameLaunch.exceptions);
        }
    }
}
