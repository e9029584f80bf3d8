using System.Collections.Generic;
using DORLABEX.EventDispacher;
using Xunit;

namespace ChefOfJalriDor.Tests.Utilities
{
    public class SignalTests
    {
        [Fact]
        public void HandlersRunInPriorityOrder()
        {
            var calls = new List<string>();
            var signal = new LazySignal<int>();
            signal.Add(v => calls.Add("low" + v), 1);
            signal.Add(v => calls.Add("high" + v), 2000);
            signal.Add(v => calls.Add("normal" + v));
            signal.Emit(7);
            Assert.Equal(new[] { "low7", "normal7", "high7" }, calls);
        }

        [Fact]
        public void OneshotRemoveAndAddDuringEmit()
        {
            var calls = new List<string>();
            var signal = new Signal<string, int>();
            SignalHandler<string, int> late = (s, n) => calls.Add("late");
            SignalHandler<string, int> gone = (s, n) => calls.Add("gone");
            signal.Add((s, n) => calls.Add("once"), null, 1000, true);
            signal.Add((s, n) => { calls.Add("adder"); signal.Add(late); }, null, 500);
            signal.Add(gone, null, 100);
            signal.Remove(gone);

            signal.Emit("a", 1);
            Assert.Equal(new[] { "adder", "once" }, calls);
            calls.Clear();
            signal.Emit("b", 2);
            Assert.Equal(new[] { "adder", "late" }, calls);
        }
    }
}
