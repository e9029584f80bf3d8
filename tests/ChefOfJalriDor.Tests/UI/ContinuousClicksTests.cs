/*
 * Tests the hidden multi-click trigger. Six taps, one frame apart, fire onClick once, while five
 * do not. A pause longer than clickInterval in the middle of a run starts the count over.
 */
using DORLABEX.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ChefOfJalriDor.Tests.UI
{
    public class ContinuousClicksTests
    {
        /// <summary>
        /// The object has an Image as its raycast target and no Button, so the clicks reach
        /// ContinuousClicks alone.
        /// </summary>
        static ContinuousClicks MakeSecretButton()
        {
            var canvas = new GameObject("Canvas", typeof(Canvas), typeof(GraphicRaycaster));
            var go = new GameObject("Secret", typeof(Image), typeof(ContinuousClicks));
            go.transform.SetParent(canvas.transform, false);
            return go.GetComponent<ContinuousClicks>();
        }

        /// <summary>
        /// Asserts that each tap hits, and runs one frame after each, so the taps stay well within
        /// clickInterval.
        /// </summary>
        static void Taps(GameObject target, int n)
        {
            for (int i = 0; i < n; i++)
            {
                Assert.True(UITap.Tap(target));
                Host.Frame();
            }
        }

        [Fact]
        public void SixQuickClicksFire()
        {
            Host.Reset();
            var clicks = MakeSecretButton();
            int fired = 0;
            clicks.onClick += () => fired++;
            Taps(clicks.gameObject, 5);
            Assert.Equal(0, fired);
            // The sixth tap in a row fires.
            Taps(clicks.gameObject, 1);
            Assert.Equal(1, fired);
        }

        [Fact]
        public void SlowClickInTheRunStartsOver()
        {
            Host.Reset();
            var clicks = MakeSecretButton();
            int fired = 0;
            clicks.onClick += () => fired++;
            Taps(clicks.gameObject, 3);
            // A gap of clickInterval + 0.1 s resets the run, so 3 + 3 taps do not add up to six.
            Host.Run(clicks.clickInterval + 0.1f);
            Taps(clicks.gameObject, 3);
            Assert.Equal(0, fired);
        }
    }
}
