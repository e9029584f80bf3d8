/*
 * Tests HugeNum, built from a plain number or from a mantissa and a power-of-ten exponent. The
 * tests cover arithmetic, ordering across signs and exponents, suffix text such as 1.5K and 1aa in
 * both directions, and rounding of negatives. They also check parsing and printing under a
 * comma-decimal culture. The tests share no state except the current culture, which the last test
 * sets and then restores.
 */
using System;
using System.Globalization;
using DORLABEX.Math;
using Xunit;

namespace ChefOfJalriDor.Tests.Utilities
{
    public class HugeNumTests
    {
        [Fact]
        public void Arithmetic()
        {
            Assert.True(new HugeNum(1500) + 2500 == 4000);
            Assert.True(new HugeNum(4000) - 1500 == 2500);
            Assert.True(new HugeNum(1500) * 2 == 3000);
            Assert.True(new HugeNum(3000) / 4 == 750);
            // Mantissas multiply and exponents add: 2 × 10^300 times 3 × 10^10 is 6 × 10^310, well
            // past the range of a double.
            Assert.True(new HugeNum(2, 300) * new HugeNum(3, 10) == new HugeNum(6, 310));
            Assert.True(new HugeNum(5, 20).Pow(2) == new HugeNum(25, 40));
            // 相差 40 个数量级：结果仍是较大的那个
            Assert.True(new HugeNum(1, 400) + new HugeNum(1, 360) == new HugeNum(1, 400));
            // Same sum with the operands swapped, so the result does not depend on which side
            // holds the larger value.
            Assert.True(new HugeNum(1, 360) + new HugeNum(1, 400) == new HugeNum(1, 400));
        }

        [Fact]
        public void Comparison()
        {
            Assert.True(new HugeNum(1500) > 999);
            Assert.True(new HugeNum(1, 20) > new HugeNum(9, 19));
            Assert.True(new HugeNum(-5) < 3);
            Assert.True(new HugeNum(-1, 20) < new HugeNum(-9, 19));
            // The two-argument form is normalised before comparing, so 10 × 10^0 and 1 × 10^1 are
            // equal.
            Assert.True(new HugeNum(10, 0) == new HugeNum(1, 1));
            Assert.True(new HugeNum(1500) >= new HugeNum(15, 2));
            Assert.False(new HugeNum(0) > 0);
        }

        [Fact]
        public void SuffixFormatAndParse()
        {
            Assert.Equal("999", new HugeNum(999).ToString());
            Assert.Equal("1.5K", new HugeNum(1500).ToString());
            Assert.True(new HugeNum("1.5K") == 1500);
            // 12345678 prints with one decimal as 12.3M, and parsing that text gives 12300000, so
            // the short form does not round-trip exact values.
            Assert.Equal("12.3M", new HugeNum(12345678).ToString());
            Assert.True(new HugeNum("12.3M") == 12300000);
            Assert.Equal("1aa", new HugeNum(1, 15).ToString());
            Assert.True(new HugeNum("1aa") == new HugeNum(1, 15));
            // A comma between two numbers is read as mantissa and exponent: 15,2 is 15 × 10^2 =
            // 1500.
            Assert.True(HugeNum.Parse("15,2") == 1500);
            Assert.True(new HugeNum("  250 ") == 250);
            Assert.Throws<FormatException>(() => new HugeNum("12xyz"));
        }

        [Fact]
        public void CeilingAndFloorOfNegatives()
        {
            Assert.True(new HugeNum(-0.5).Ceiling() == 0);
            // Floor moves toward negative infinity and Ceiling toward positive infinity, so -0.5
            // floors to -1 and ceils to 0.
            Assert.True(new HugeNum(-0.5).Floor() == -1);
            Assert.True(new HugeNum(-2.5).Floor() == -3);
            Assert.True(new HugeNum(-2.5).Ceiling() == -2);
            Assert.True(new HugeNum(2.5).Floor() == 2);
        }

        [Fact]
        public void DottedDecimalsOnACommaLocale()
        {
            // 表格和存档里的小数都用点
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                Assert.True(new HugeNum("2.5") * 2 == 5);
                Assert.True(new HugeNum("1.5K") == 1500);
                Assert.Equal("1.5K", new HugeNum(1500).ToString());
                Assert.True(new HugeNum(new HugeNum(1500).ToString()) == 1500);
            }
            finally
            {
                // CurrentCulture belongs to the running thread, so leaving de-DE set would change
                // how later tests on that thread read and print numbers.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
