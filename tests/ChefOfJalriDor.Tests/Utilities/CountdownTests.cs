/*
 * Tests Countdown timers. A scaled timer fires after its time in scaled seconds, while one set to
 * ignore time scale waits in real seconds. Both are killed after firing. A second test pauses a
 * timer by predicate, kills one by tag, and resumes all, after which only the paused one fires.
 */
using System.Collections.Generic;
using DORLABEX.Util;
using UnityEngine;
using Xunit;

namespace ChefOfJalriDor.Tests.Utilities
{
    public class CountdownTests
    {
        [Fact]
        public void FiresAfterItsTime()
        {
            Host.Reset();
            var fired = new List<string>();
            var cd = Countdown.BuildRuntime("cd-fire", 1f, c => fired.Add(c.name));
            // The time scale is 2 for the rest of the test. cd-fire fires after 0.5 s of Host.Run,
            // while cd-slow, which ignores the time scale, needs the full 1 s.
            Time.timeScale = 2f;
            var slow = Countdown.BuildRuntime("cd-slow", 1f, c => fired.Add(c.name)).SetIgnoreUnityTimeScale(true);

            Host.Run(0.4f);
            Assert.Empty(fired);
            Host.Run(0.2f);
            // At 0.6 s only the scaled timer has fired.
            Assert.Equal(new[] { "cd-fire" }, fired);
            Assert.True(cd.killed);
            Host.Run(0.5f);
            // At 1.1 s the unscaled timer has fired as well.
            Assert.Equal(new[] { "cd-fire", "cd-slow" }, fired);
            Assert.True(slow.killed);
        }

        [Fact]
        public void PauseResumeAndKillByTag()
        {
            Host.Reset();
            var fired = new List<string>();
            var paused = Countdown.BuildRuntime("cd-paused", 0.5f, c => fired.Add(c.name), "a");
            var tagged = Countdown.BuildRuntime("cd-tagged", 0.5f, c => fired.Add(c.name), "b");
            Countdown.PauseAll(c => c.name == "cd-paused");
            // The predicate pauses only cd-paused, and tag "b" kills only cd-tagged.
            Countdown.KillByTag("b");

            Host.Run(1f);
            // One second passes without either timer firing.
            Assert.Empty(fired);
            Assert.True(paused.paused);
            Assert.True(tagged.killed);

            Countdown.ResumeAll();
            Host.Run(1f);
            // ResumeAll restarts the paused timer, but the killed one stays dead.
            Assert.Equal(new[] { "cd-paused" }, fired);
        }
    }
}
