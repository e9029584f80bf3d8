/*
 * Formats large numbers with short suffixes. It keeps a table of powers of ten up to 10^18, counts
 * digits, and maps a decimal exponent to a suffix and back. Exponents map in groups of three: 3 to
 * 12 use the fixed four-entry table, and higher ones use two lowercase letters. The remainder
 * exponent % 3 is handed back for the caller to scale the digits. SuffixToExponent returns the
 * exponent rounded down to a multiple of three.
 */
using System;

namespace DORLABEX.Math
{
    public static class HugeNumHelper
    {
        public static readonly char[] ASCII_DIGITS = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        // 10^0 .. 10^18
        public static readonly long[] POW_OF_10 = BuildPowOf10();
        /// <summary>
        /// Refers to the same array object as POW_OF_10, so EXP_TO_VAL[e] is 10^e and a write
        /// through either name shows in both.
        /// </summary>
        public static readonly long[] EXP_TO_VAL = POW_OF_10;

        // 每三位一个后缀：K M B T，之后 aa ab ... zz
        static readonly string[] SUFFIXES = { "K", "M", "B", "T" };

        static long[] BuildPowOf10()
        {
            // 19 entries because 10^18 is the largest power of ten that fits in a long; 10^19
            // exceeds long.MaxValue.
            var pows = new long[19];
            pows[0] = 1;
            for (int i = 1; i < pows.Length; i++)
                pows[i] = pows[i - 1] * 10;
            return pows;
        }

        /// <summary>
        /// 整数部分的位数减一（0 视为 0）
        /// </summary>
        public static int Log10(long v)
        {
            // Taking -(v + 1) before converting avoids overflow on long.MinValue, whose plain
            // negation does not fit in a long; for example v = -1234 gives u = 1234 and a result
            // of 3.
            ulong u = v < 0 ? (ulong)(-(v + 1)) + 1 : (ulong)v;
            int n = 0;
            while (u >= 10)
            {
                u /= 10;
                n++;
            }
            return n;
        }

        public static bool StringEndsWithLetter(string s)
        {
            return !string.IsNullOrEmpty(s) && char.IsLetter(s[s.Length - 1]);
        }

        /// <summary>
        /// 指数转后缀；n 为余下的位数（0..2），由调用方乘到数字部分
        /// </summary>
        public static string ExponentToSuffix(int exponent, out int n)
        {
            // Example: exponent 7 gives n = 1 and index 2, so "M" and the caller multiplies by 10;
            // exponent 2 gives index 0, an empty suffix and n = 2.
            n = exponent % 3;
            int index = exponent / 3;
            if (index == 0)
                return "";
            if (index <= SUFFIXES.Length)
                return SUFFIXES[index - 1];
            // Two-letter suffixes start right after the table: index 5 gives k = 0 and "aa", index
            // 30 gives "az", and index 31 gives "ba".
            int k = index - SUFFIXES.Length - 1;
            return new string(new[] { (char)('a' + k / 26), (char)('a' + k % 26) });
        }

        public static bool SuffixToExponent(string suffix, out int exponent)
        {
            exponent = 0;
            suffix = suffix.Trim();
            if (suffix.Length == 0)
                return true;
            // The fixed suffixes match case-insensitively, so "k" yields 3.
            int index = Array.FindIndex(SUFFIXES, s => string.Equals(s, suffix, StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
            {
                exponent = (index + 1) * 3;
                return true;
            }
            // Two-letter suffixes are accepted only in lowercase; anything else that is not in the
            // table returns false with exponent 0.
            if (suffix.Length == 2 && suffix[0] >= 'a' && suffix[0] <= 'z' && suffix[1] >= 'a' && suffix[1] <= 'z')
            {
                // Example: "ab" gives (0*26 + 1 + 4 + 1) * 3 = 18, matching ExponentToSuffix(18).
                exponent = ((suffix[0] - 'a') * 26 + (suffix[1] - 'a') + SUFFIXES.Length + 1) * 3;
                return true;
            }
            return false;
        }
    }
}
