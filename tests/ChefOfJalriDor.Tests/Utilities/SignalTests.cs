/*
 * Checks the ordering and lifetime rules of LazySignal and the Signal types of zero to five
 * arguments. Handlers run from the lowest priority value to the highest, and one-shot handlers run
 * once. A handler removed before an Emit does not run, and one added during an Emit waits for the
 * next Emit. A handler's exception ends that Emit but does not stop later use of the signal.
 */
using System;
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
            // A handler added without a priority runs between priorities 1 and 2000.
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
            // Lower values run first, so adder (500) runs before once (1000). late, added by adder
            // during this Emit, is not called yet, and gone was removed.
            Assert.Equal(new[] { "adder", "once" }, calls);
            calls.Clear();
            signal.Emit("b", 2);
            // once was a one-shot and does not run again, while late now runs after adder.
            Assert.Equal(new[] { "adder", "late" }, calls);
        }

        [Fact]
        public void HandlerAddedAfterAThrowRuns()
        {
            var calls = new List<string>();
            var fail = true;
            void Boom() { if (fail) throw new InvalidOperationException("boom"); }
            var s0 = new Signal();
            var s1 = new Signal<int>();
            var s2 = new Signal<int, int>();
            var s3 = new Signal<int, int, int>();
            var s4 = new Signal<int, int, int, int>();
            var s5 = new Signal<int, int, int, int, int>();
            s0.Add(() => Boom());
            s1.Add(a => Boom());
            s2.Add((a, b) => Boom());
            s3.Add((a, b, c) => Boom());
            s4.Add((a, b, c, d) => Boom());
            s5.Add((a, b, c, d, e) => Boom());
            // For each number of arguments, the handler's exception passes out of Emit to the
            // caller.
            Assert.Throws<InvalidOperationException>(() => s0.Emit());
            Assert.Throws<InvalidOperationException>(() => s1.Emit(1));
            Assert.Throws<InvalidOperationException>(() => s2.Emit(1, 2));
            Assert.Throws<InvalidOperationException>(() => s3.Emit(1, 2, 3));
            Assert.Throws<InvalidOperationException>(() => s4.Emit(1, 2, 3, 4));
            Assert.Throws<InvalidOperationException>(() => s5.Emit(1, 2, 3, 4, 5));

            fail = false;
            s0.Add(() => calls.Add("s0"));
            s1.Add(a => calls.Add("s1"));
            s2.Add((a, b) => calls.Add("s2"));
            s3.Add((a, b, c) => calls.Add("s3"));
            s4.Add((a, b, c, d) => calls.Add("s4"));
            s5.Add((a, b, c, d, e) => calls.Add("s5"));
            s0.Emit();
            s1.Emit(1);
            s2.Emit(1, 2);
            s3.Emit(1, 2, 3);
            s4.Emit(1, 2, 3, 4);
            s5.Emit(1, 2, 3, 4, 5);
            // The first handlers no longer throw, so the list holds only the new ones, showing
            // that each signal still runs handlers added after its Emit threw.
            Assert.Equal(new[] { "s0", "s1", "s2", "s3", "s4", "s5" }, calls);
        }
    }
}
