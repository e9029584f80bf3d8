/*
 * Drives Scheduler timers and CoroutineManager coroutines through Host.Run and Host.Frame, which
 * advance the frame loop. Timers are matched by predicates over their names for bulk pause, resume
 * and kill. The global time scale is static, so the test that changes it restores it in a finally
 * block. Every test starts with Host.Reset.
 */
using System.Collections;
using System.Collections.Generic;
using DORLABEX.Util;
using UnityEngine;
using Xunit;

namespace ChefOfJalriDor.Tests.Utilities
{
    public class ScheduleSystemTests
    {
        [Fact]
        public void RepeatsAndMatchesByPredicate()
        {
            Host.Reset();
            var calls = new List<string>();
            Scheduler.Build("tick", () => calls.Add("tick"), 0.5f, 3, 0.2f);
            Scheduler.Build("held", () => calls.Add("held"), 0.3f);
            Scheduler.Build("dropped", () => calls.Add("dropped"), 0.3f, "ads");
            Scheduler.PauseAll(s => s.name == "held");
            Scheduler.KillAll(s => s.name == "dropped");

            Host.Run(2f);
            // Over two seconds only tick fires, exactly three times; held is paused, and dropped
            // was killed before it could run.
            Assert.Equal(new[] { "tick", "tick", "tick" }, calls);

            Scheduler.ResumeAll(s => s.name == "held");
            Host.Run(0.5f);
            // Once resumed, held fires within half a second, while tick has stopped adding
            // entries.
            Assert.Equal("held", calls[3]);
            Assert.Equal(4, calls.Count);
        }

        [Fact]
        public void PausedThenKilledLeavesTheList()
        {
            Host.Reset();
            var logs = new List<string>();
            Host.onLog += (type, message) => logs.Add(message);
            var held = Scheduler.Build("held", () => { }, 0.3f);
            held.Pause();
            Host.Run(0.1f);
            held.Kill();
            Host.Run(0.1f);

#pragma warning disable CS0618
            new GameObject("debugger").AddComponent<SchedulerDebugger>();
#pragma warning restore CS0618
            Assert.Contains("scheds = 0", logs);
        }

        [Fact]
        public void TimeScalesSpeedItUp()
        {
            Host.Reset();
            var calls = new List<string>();
            Scheduler.globalTimeScale = 2f;
            try
            {
                Scheduler.Build("global", () => calls.Add("global"), 1f);
                Scheduler.Build("own", () => calls.Add("own"), 1f).SetIgnoreGlobalTimeScale(true).SetTimeScale(4f);
                Scheduler.Build("plain", () => calls.Add("plain"), 1f).SetIgnoreGlobalTimeScale(true);

                // All three timers wait 1 s. global runs at scale 2 and fires at 0.5 s; own
                // ignores that scale and runs at 4, firing at 0.25 s; plain ignores it and runs at
                // 1, firing at 1 s. The three runs end at 0.4, 0.6 and 1.1 s.
                Host.Run(0.4f);
                Assert.Equal(new[] { "own" }, calls);
                Host.Run(0.2f);
                Assert.Equal(new[] { "own", "global" }, calls);
                Host.Run(0.5f);
                Assert.Equal(new[] { "own", "global", "plain" }, calls);
            }
            finally
            {
                Scheduler.globalTimeScale = 1f;
            }
        }

        [Fact]
        public void CoroutineManagerGoesBackToOuterWork()
        {
            Host.Reset();
            var steps = new List<string>();
            IEnumerator Inner() { steps.Add("inner"); yield return null; }
            IEnumerator Outer() { steps.Add("outer"); yield return Inner(); steps.Add("outer again"); }
            IEnumerator Once() { steps.Add("once"); yield break; }
            CoroutineManager.DoFrame(Outer());
            Host.Run(0.2f);
            // Yielding an IEnumerator runs the inner coroutine to its end before the outer one
            // continues.
            Assert.Equal(new[] { "outer", "inner", "outer again" }, steps);

            CoroutineManager.DoCoroutine(Once(), null);
            Host.Frame();
            // No frame runs before the check, so DoCoroutine must run the coroutine's first step
            // during the call itself.
            CoroutineManager.DoCoroutine(Once(), null);
            Assert.Equal(new[] { "once", "once" }, steps.GetRange(3, 2));
        }
    }
}
