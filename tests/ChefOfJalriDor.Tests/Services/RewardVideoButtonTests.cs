/*
 * Covers reward-video ads. On the double-gold panel, only a video watched to the end starts the
 * buff. A failed video load is retried after the controller's interval. SDK callbacks queued from
 * another thread run on the main thread during the next frame.
 */
using System.Threading;
using System.Threading.Tasks;
using ByteDance.Union;
using ChefOfJalriDor.UI;
using DORLABEX.Advertisement;
using DORLABEX.EventDispacher;
using DORLABEX.Threading;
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
            // Opens the double-gold panel directly and waits until its view has finished opening
            // before reading labels.
            var panel = GameDirector.Instance.OpenPanel<UIDoubleGoldPanel>(null, false, UILevelSettle.UILevel.Common);
            GameLaunch.RunUntil(() => panel.viewState == ViewScriptBase.State.Opened, 5f);
            Assert.Equal("待激活", panel.refTp_TimeLeft.text);

            // The flag is static, so it is set back to false before the second tap. Otherwise it
            // would also affect later ads and other tests.
            AbsMediationRewardVideoAd.CloseWithoutReward = true;
            Assert.True(UITap.Tap(panel.refBtn_ActiveBtn.gameObject));
            Host.Run(1f);
            Assert.Null(BuffCommand.GetTargetBuff(BuffType.DoubleGold));
            // A video closed early starts no buff, and the gold factor stays at 1.
            Assert.Equal(1f, GlobalParameter.GoldGetFactor);

            AbsMediationRewardVideoAd.CloseWithoutReward = false;
            Assert.True(UITap.Tap(panel.refBtn_ActiveBtn.gameObject));
            Host.Run(1f);
            Assert.NotNull(BuffCommand.GetTargetBuff(BuffType.DoubleGold));
            Assert.Equal(2f, GlobalParameter.GoldGetFactor);
            // The 300 s buff is shown as 04:59 or 04:58 after about one second of game time.
            Assert.Matches("^剩余时间：04:(59|58)$", panel.refTp_TimeLeft.text);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void AFailedLoadIsTriedAgainAfterTheControllersInterval()
        {
            GameLaunch.NewGame();
            int loads = 0;
            // Counts every start of a reward-video load by hooking the service's start-load
            // signal.
            SignalHandler<IAdPlayerAdapter, ArgLoadAd> counted = (player, argLoad) => loads++;
            AdService.current.onRewardVideoStartLoad.Add(counted);

            // 播放器报告加载失败（如没有网络）：AdController 过 reloadRewardVideoInterval（3.2 秒）再加载
            AdService.current.HandleRewardVideoLoadFailed(null, new ArgLoadRewardVideo(), new AdPlayerError(-1, "no network"));
            Host.Run(3f);
            // At 3 s no reload has started, and by 3.5 s exactly one has, which brackets the
            // interval.
            Assert.Equal(0, loads);
            Host.Run(0.5f);
            // The handler is removed before asserting, so a failed assert cannot leave it attached
            // to AdService.current.
            AdService.current.onRewardVideoStartLoad.Remove(counted);
            Assert.Equal(1, loads);
            Assert.Empty(GameLaunch.exceptions);
        }

        [Fact]
        public void SdkCallbacksFromItsOwnThreadRunOnTheMainThread()
        {
            Host.Reset();
            // Runs the startup methods of ThreadHelper's assembly, as a game launch would, before
            // anything is queued.
            Host.RunStartupMethods(typeof(ThreadHelper).Assembly);

            // SDK 在自己的线程回调，主线程此前没有排过任何操作
            Thread ranOn = null;
            // Wait only blocks until the action has been queued. The action itself runs during the
            // next Host.Frame on the test thread.
            Task.Run(() => ThreadHelper.QueueOnMainThread(() => ranOn = Thread.CurrentThread)).Wait();
            Host.Frame();
            Assert.Same(Thread.CurrentThread, ranOn);
        }
    }
}
