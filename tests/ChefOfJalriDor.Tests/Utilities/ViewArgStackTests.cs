/*
 * Checks ViewArgStack's per-view argument stacks: the last value pushed for a view pops first, and
 * views do not share values.
 */
using DORLABEX.View;
using Xunit;

namespace ChefOfJalriDor.Tests.Utilities
{
    public class ViewArgStackTests
    {
        [Fact]
        public void PushedArgsPopBackPerView()
        {
            ViewArgStack.Reset();
            ViewArgStack.Push("UIShop", 1);
            ViewArgStack.Push("UIShop", 2);
            ViewArgStack.Push("UIBag", "bag");

            Assert.True(ViewArgStack.Pop("UIShop", out int top));
            Assert.Equal(2, top);
            // One value, 1, is still under UIShop after the pop.
            Assert.True(ViewArgStack.Peek("UIShop", 0, out int _));
            ViewArgStack.Clear("UIShop");
            Assert.False(ViewArgStack.Pop("UIShop", out int _));
            Assert.Equal(new[] { "bag" }, ViewArgStack.PopAll<string>("UIBag"));
        }
    }
}
