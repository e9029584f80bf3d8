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
            Assert.Equal(new[] { "tick", "tick", "tick" }, calls);

            Scheduler.ResumeAll(s => s.name == "held");
            Host.Run(0.5f);
            Assert.Equal("held", calls[3]);
            Assert.Equal(4, calls.Count);
        }
    }
}
