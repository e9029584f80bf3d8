/*
 * Tests BuffCommand directly against GlobalParameter. It checks the double-gold lifetime and
 * factor, the buffs that the order-taker ad row starts, and a double-experience buff that survives
 * a save and relaunch with its remaining time. The first two tests start a bare game with
 * StartGame; the relaunch test uses the full game launch.
 */
using System;
using System.IO;
using ChefOfJalriDor.UI;
using JalriDor.Controllers;
using JalriDor.Managers;
using UnityEngine;
using Xunit;

namespace ChefOfJalriDor.Tests.Services
{
    public class BuffTests
    {
        /// <summary>
        /// Resets the host and points CHEF_DATA_DIR at a new temporary directory, so no save data
        /// carries over from other tests. It then creates the GameController and loads the data set
        /// "ganhaiA".
        /// </summary>
        private static void StartGame()
        {
            Host.Reset();
            Environment.SetEnvironmentVariable("CHEF_DATA_DIR", Directory.CreateTempSubdirectory("chef").FullName);
            GameController.Instance = new GameObject("GameController").AddComponent<GameController>();
            DataManager.Instance.InitData("ganhaiA");
        }

        [Fact]
        public void DoubleGoldDoublesTheGoldFactorUntilItsTimeRunsOut()
        {
            StartGame();

            BuffCommand.Do(BuffType.DoubleGold);
            var buff = BuffCommand.GetTargetBuff(BuffType.DoubleGold);
            Assert.Equal(2f, GlobalParameter.GoldGetFactor);
            // Double gold lasts 300 seconds and doubles GoldGetFactor as soon as it starts.
            Assert.Equal(300f, buff.lifeTime);

            Host.Run(299.5f, 0.5f);
            Assert.Equal(1f, buff.lifeTime);
            // After 299.5 s the buff still reports 1 second left, and the factor is still 2.
            Assert.Equal(2f, GlobalParameter.GoldGetFactor);

            Host.Run(1f, 0.5f);
            Assert.True(buff.death);
            Assert.Null(BuffCommand.GetTargetBuff(BuffType.DoubleGold));
            // One more second kills the buff, removes it from the lookup and sets the factor back
            // to 1.
            Assert.Equal(1f, GlobalParameter.GoldGetFactor);
        }

        [Fact]
        public void AdPointStartsTheBuffsItsRowNames()
        {
            StartGame();

            // OrderTakerAd: 自动接单、服务员加速、点餐加速
            BuffCommand.DoAdPoint(AdPointType.OrderTakerAd);

            Assert.NotNull(BuffCommand.GetTargetBuff(BuffType.AutoTakeOrder));
            Assert.NotNull(BuffCommand.GetTargetBuff(BuffType.MoveSpeedUp));
            Assert.NotNull(BuffCommand.GetTargetBuff(BuffType.TakeOrderSpeedUp));
            // This ad row does not include double gold.
            Assert.Null(BuffCommand.GetTargetBuff(BuffType.DoubleGold));
            Assert.True(GlobalParameter.OrderTakeState);
            Assert.Equal(1.5f, GlobalParameter.SpeedMoveFactor);
            // Auto-take turns OrderTakeState on; move speed and order-taking speed are both
            // multiplied by 1.5.
            Assert.Equal(1.5f, GlobalParameter.OrderTakeSpeedFactor);
        }

        [Fact]
        public void RunningBuffComesBackWithItsTimeLeftWhenTheGameStartsAgain()
        {
            GameLaunch.NewGame();
            BuffCommand.Do(BuffType.DoubleExp);
            // After 100 of the buff's 300 seconds, 200 seconds are left when the app is paused.
            Host.Run(100f);
            Host.ApplicationPause(true);

            GameLaunch.Relaunch();
            // 存档时剩 200 秒，重启到主界面打开又过了不到 1 秒
            Assert.InRange(BuffCommand.GetTargetBuff(BuffType.DoubleExp).lifeTime, 199f, 200f);
            Assert.Equal(2f, GlobalParameter.ExpGetFactor);
            // 199 to 200 seconds is shown as minutes and seconds, which gives 03:19 or 03:20.
            Assert.Matches("^03:(19|20)$", GameLaunch.Panel<UIMainMenuPanel>().refTp_ExpDTimeLeft.text);
            Assert.Empty(GameLaunch.exceptions);
        }
    }
}
