/*
 * Checks LayeredConfig lookups after a host reset. A shipped key returns its value, a shipped
 * value takes priority over a supplied default, and a missing key returns either the given default
 * or null.
 */
using DORLABEX.Config;
using UnityEngine;
using Xunit;

namespace ChefOfJalriDor.Tests.Services
{
    public class LayeredConfigTests
    {
        [Fact]
        public void ReadsShippedKeyAndFallsBackToDefault()
        {
            Host.Reset();

            Assert.Equal("jalridor_dev", LayeredConfig.Instance.Get("dl.ohy.channel"));
            Assert.Equal("no", LayeredConfig.Instance.Get("dl.adblock", "yes"));
            Assert.Equal("fallback", LayeredConfig.Instance.Get("dl.ohy.missing", "fallback"));
            Assert.Null(LayeredConfig.Instance.Get("dl.ohy.missing"));
        }
    }
}
