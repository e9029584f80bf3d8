using ByteDance.Union;
using ChefOfJalriDor.UI;
using DORLABEX.Advertisement;
using DORLABEX.View;
using JalriDor.Games;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace ChefOfJalriDor.Tests.Services
{
    public class RewardVideoButtonTests
    {
        [Fact]
        public void OnlyAVideoWatchedToTheEndOnTheDoubleGoldPanelStartsTheBuff()
        {
            GameLaunch.NewGame();
            var panel = GameDirector.Instance.OpenPanel<UIDoubleGoldPanel>(null, false, UILevelSettle.UILevel.Common);
            GameLaunch.RunUntil(() => panel.viewState == ViewScriptBase.State.Opened, 5f);
            Assert.Equal("待激活", panel.refTp_TimeLeft.text);

            AbsMediationRewardVideoAd.CloseWithoutReward = true;
            Assert.True(UITap.Tap(panel.refBtn_ActiveBtn.gameObject));
            Host.Run(1f);
            Assert.Null(BuffCommand.GetTargetBuff(BuffType.DoubleGold));
            Assert.Equal(1f, GlobalParameter.GoldGetFactor);

            AbsMediationRewardVideoAd.CloseWithoutReward = false;
            Assert.True(UITap.Tap(panel.refBtn_ActiveBtn.gameObject));
            Host.Run(1f);
            Assert.NotNull(BuffCommand.GetTargetBuff(BuffType.DoubleGold));
            Assert.Equal(2f, GlobalParameter.GoldGetFactor);
            Assert.Matches("^剩余时间：04:(59|58)$", panel.refTp_TimeLeft.text);
            Assert.Empty(GameLaunch.exceptions);
        }
    }
}
