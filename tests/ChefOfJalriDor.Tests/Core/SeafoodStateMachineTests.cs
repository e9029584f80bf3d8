/*
 * Tests one Seafood's state machine on its own. Spawn resets the world, loads data, adds a camera
 * tagged UICamera and a single PositionPoint of the wanted type, then builds the seafood with
 * raycast, target and detection components and initialises it by id. Startle puts a transform two
 * units to the seafood's right and passes it to Target.ActionReceiver, which must switch the
 * seafood to Escape. The tests then advance time and check the Idle, Escape, Move sequence and the
 * direction of escape.
 */
using JalriDor.Games;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using UnityEngine;
using Xunit;

namespace ChefOfJalriDor.Tests.Core
{
    public class SeafoodStateMachineTests
    {
        // 只有一个出生点的场景里生成一只海鲜
        static Seafood Spawn(int seafoodId, SeafoodPosition pointType, Vector3 position)
        {
            Host.Reset();
            DataManager.Instance.InitData("ganhaiA");
            new GameObject("UICamera", typeof(Camera)).tag = "UICamera";
            var point = new GameObject("Point");
            // The point is inactive while its type and position are set, so its Awake and OnEnable
            // run only after both are in place.
            point.SetActive(false);
            point.AddComponent<PositionPoint>().pointType = pointType;
            point.transform.position = position;
            point.SetActive(true);
            var go = new GameObject("Seafood", typeof(RaycastAssistance), typeof(Target), typeof(Detection));
            var seafood = go.AddComponent<Seafood>();
            seafood.Initialize(seafoodId, null);
            return seafood;
        }

        static void Startle(Seafood seafood)
        {
            var tap = new GameObject("Tap").transform;
            tap.position = seafood.transform.position + Vector3.right * 2f;
            seafood.GetComponent<Target>().ActionReceiver(tap);
            Assert.Equal(SeafoodStateId.Escape, seafood.stateMachine.GetCurrentStateId());
        }

        [Fact]
        public void SeafoodIdlesThenEscapesThenSwims()
        {
            // 三文鱼：海里出生，初始状态为 0 (Idle)
            var seafood = Spawn(1, SeafoodPosition.Sea, new Vector3(0f, 0f, 5f));
            // With only one point, the seafood spawns exactly at its position.
            Assert.Equal(new Vector3(0f, 0f, 5f), seafood.transform.position);
            Assert.Equal(SeafoodStateId.Idle, seafood.stateMachine.GetCurrentStateId());
            Host.Run(1f);
            Assert.Equal(SeafoodStateId.Idle, seafood.stateMachine.GetCurrentStateId());

            // 警戒距离内的惊扰：逃跑，逃跑时间结束后游动
            Startle(seafood);
            // Running 0.1 s past escapeDuration is enough for the state machine to move on to
            // Move.
            Host.Run(seafood.conf.escapeDuration + 0.1f);
            Assert.Equal(SeafoodStateId.Move, seafood.stateMachine.GetCurrentStateId());

            var before = seafood.transform.position;
            Host.Run(1f);
            // Covering more than 0.5 units in one second shows the seafood is actually swimming.
            Assert.True(Vector3.Distance(before, seafood.transform.position) > 0.5f);
        }

        [Fact]
        public void AStartledScallopEscapesAheadAtOnce()
        {
            // 扇贝：沙滩出生，不俯冲；前方没有障碍，逃跑时沿朝向离开
            var seafood = Spawn(4, SeafoodPosition.Beach, new Vector3(0f, 0f, -3f));
            Startle(seafood);
            var before = seafood.transform.position;
            // Running 0.1 s short of escapeDuration means the seafood is still in Escape when it
            // is measured.
            Host.Run(seafood.conf.escapeDuration - 0.1f);
            Assert.Equal(SeafoodStateId.Escape, seafood.stateMachine.GetCurrentStateId());
            var moved = seafood.transform.position - before;
            Assert.True(moved.magnitude > 0.5f);
            // An angle under 1 degree between the facing and the displacement means the scallop
            // moved straight ahead.
            Assert.True(Vector3.Angle(seafood.transform.forward, moved) < 1f);
        }
    }
}
