using JalriDor.Games;
using JalriDor.Managers;
using UnityEngine;
using Xunit;

namespace ChefOfJalriDor.Tests.Core
{
    public class SeafoodStateMachineTests
    {
        [Fact]
        public void SeafoodIdlesThenEscapesThenSwims()
        {
            Host.Reset();
            DataManager.Instance.InitData("ganhaiA");
            new GameObject("UICamera", typeof(Camera)).tag = "UICamera";
            new GameObject("SeaPoint").AddComponent<PositionPoint>().transform.position = new Vector3(0f, 0f, 5f);
            var go = new GameObject("Seafood", typeof(RaycastAssistance), typeof(Target), typeof(Detection));
            var seafood = go.AddComponent<Seafood>();

            // 三文鱼：海里出生，初始状态为 0 (Idle)
            seafood.Initialize(1, null);
            Assert.Equal(new Vector3(0f, 0f, 5f), seafood.transform.position);
            Assert.Equal(SeafoodStateId.Idle, seafood.stateMachine.GetCurrentStateId());
            Host.Run(1f);
            Assert.Equal(SeafoodStateId.Idle, seafood.stateMachine.GetCurrentStateId());

            // 警戒距离内的惊扰：逃跑，逃跑时间结束后游动
            var tap = new GameObject("Tap").transform;
            tap.position = seafood.transform.position + Vector3.right * 2f;
            go.GetComponent<Target>().ActionReceiver(tap);
            Assert.Equal(SeafoodStateId.Escape, seafood.stateMachine.GetCurrentStateId());
            Host.Run(seafood.conf.escapeDuration + 0.1f);
            Assert.Equal(SeafoodStateId.Move, seafood.stateMachine.GetCurrentStateId());

            var before = seafood.transform.position;
            Host.Run(1f);
            Assert.True(Vector3.Distance(before, seafood.transform.position) > 0.5f);
        }
    }
}
