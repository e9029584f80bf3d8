/*
 * Holds a number as significand × 10^exponent in a long and an int, so it can store, compare and
 * format values far beyond double range. Constructors and the arithmetic operators pass through
 * InitWith(double), which picks a fixed-point or a scientific encoding; the exponent is then
 * shifted back to the operands' scale. Comparison and addition first reduce each operand to a
 * decimal magnitude, its exponent plus HugeNumHelper.Log10 of its significand, and fall back to
 * double arithmetic only when the two magnitudes are close. Zero is kept as significand 0 with
 * exponent 0, and because one value can have several encodings, equality rescales before it
 * compares digits.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace DORLABEX.Math
{
  
    /// <summary>
    /// Serializable lets the two public fields, significand and exponent, be stored as they stand.
    /// </summary>
    [Serializable]
    public struct HugeNum {
        public static readonly HugeNum zero = new HugeNum(0, 0);
        public static readonly HugeNum one = new HugeNum(1, 0);
        public static readonly HugeNum neg_one = new HugeNum(-1, 0);
        /// <summary>
        /// The value is significand × 10^exponent; 12.5 built from a double is held as 125000 with
        /// exponent -4.
        /// </summary>
        public long significand;
        public int exponent;
        /// <summary>
        /// Doubles inside [GOOD_NUM_MIN, GOOD_NUM_MAX] are stored as fixed point with four
        /// decimals; 922337203685477 × 10000 = 9223372036854770000, which stays below
        /// long.MaxValue, so the cast in InitWith keeps its range.
        /// </summary>
        public static readonly double GOOD_NUM_MIN = -922337203685477.0;
        public static readonly double GOOD_NUM_MAX = 922337203685477.0;
        /// <summary>
        /// Equals long.MaxValue; the ulong constructor compares against it to decide whether the
        /// value has to be rescaled.
        /// </summary>
        public static readonly ulong MaxLongOfULong = 9223372036854775807;
        public static readonly double MaxLongOfDouble = (double)9223372036854775807;
        public static readonly double MinLongOfDouble = (double)-9223372036854775808;

        /// <summary>
        /// Stores the pair as given without normalising it, except that a zero significand forces
        /// exponent 0 so every zero compares and prints alike.
        /// </summary>
        public HugeNum(long significand, int exponent)
        {
            this.significand = significand;
            this.exponent = exponent;
            if (this.significand == 0)
                this.exponent = 0;
        }

        public HugeNum(int n)
            : this((long)n)
        { }

        public HugeNum(uint n)
            : this((ulong)n)
        { }

        public HugeNum(long n)
        {
            significand = n;
            exponent = 0;
        }

        /// <summary>
        /// A ulong above long.MaxValue is divided by 10 and given exponent 1, dropping its last
        /// digit: 18446744073709551615 becomes 1844674407370955161 × 10^1.
        /// </summary>
        public HugeNum(ulong n)
        {
            if (n > MaxLongOfULong)
            {
                significand = (long)(n / 10);
                exponent = 1;
            }
            else
            {
                significand = (long) n;
                exponent = 0;
            }
        }

        public HugeNum(float n)
            : this((double)n)
        { }

        /// <summary>
        /// Both fields are cleared before InitWith because InitWith takes its scientific path only
        /// while significand is still 0.
        /// </summary>
        public HugeNum(double n)
        {
            significand = 0;
            exponent = 0;
            InitWith(n);
        }

        /// <summary>
        /// Turns a double into the pair and expects the fields to start at zero. Special values are
        /// handled first: NaN becomes zero, the infinities become long.MaxValue or long.MinValue
        /// with exponent int.MaxValue, and double.Epsilon becomes 1 × 10^-300.
        /// </summary>
        void InitWith(double n) {
            //  正常的小数，保留 4 位小数，并且将长度既乘以 1 0000
            // 更大的数，使用科学计数法
            if (1.0 == n) {
                significand = 1;
                exponent = 0;
                return;
            }
            else if (0.0 == n) {
                significand = 0;
                exponent = 0;
                return;
            } else if (double.IsNaN(n)) {
                significand = 0;
                exponent = 0;
                return;
            } else if (double.IsPositiveInfinity(n)) {
                significand = long.MaxValue;
                exponent = int.MaxValue;
                return;
            } else if (double.IsNegativeInfinity(n)) {
                significand = long.MinValue;
                exponent = int.MaxValue;
                return;
            } else if (n > 0.0f && n <= double.Epsilon) {
                significand = 1;
                exponent = -300;
                return;
            } else if (n >= GOOD_NUM_MIN && n <= GOOD_NUM_MAX) {
                // The cast truncates toward zero, so 3.14159 gives 31415 × 10^-4, and any
                // magnitude below 0.0001 yields 0, which sends the value on to the scientific path
                // below.
                significand = (long)(n * 10000);
                exponent = -4;
            }

            // Reached for values outside the fixed-point range or too small for it. The mantissa
            // from ToScientific lies in [1, 10), so scaling it by 1e17 keeps 18 digits inside the
            // long: 1e20 becomes 1e17 × 10^3, and 0.00005 becomes 5e17 × 10^-22.
            if (significand == 0) {
                double significand_;
                double exponent_;

                ToScientific(n, out significand_, out exponent_);

                significand = (long)(significand_ * 1e17);
                exponent = (int)exponent_ - 17;
                if (significand == 0 && exponent != 0)
                    exponent = 0;
            }
        }

        /// <summary>
        /// Splits a into a signed mantissa in [1, 10) and a power of ten; zero returns 0 and 0, and
        /// the smallest positive double returns 1 and -300.
        /// </summary>
        public static void ToScientific(double a, out double significand, out double exponent) {
            if (0 == a) {
                significand = 0;
                exponent = 0;
                return;
            }

            if (a > 0.0 && a <= double.Epsilon) {
                significand = 1;
                exponent = -300;
                return;
            }

            var b = a > 0 ? a : -a;
            // The cast truncates toward zero, which for |a| < 1 lands one too high: for 0.05 Log10
            // is -1.30, the cast gives -1, m is 0.5, so the exponent drops to -2 and the mantissa
            // becomes 5. The m >= 10 check covers Log10 landing just below a whole number.
            exponent = (int)System.Math.Log10(b);
            var m = b / System.Math.Pow(10, exponent);
            if (m < 1)
                exponent -= 1;

            if (m >= 10)
                exponent += 1;
            // Divides a rather than b, so the sign survives: -250 gives mantissa -2.5 with
            // exponent 2.
            significand = a / System.Math.Pow(10, exponent);
        }

        /// <summary>
        /// Parses a number with a suffix. The text up to the last ASCII digit is read as an
        /// invariant-culture double, the rest goes to HugeNumHelper.SuffixToExponent, and that
        /// exponent is added after the double has been encoded. Text with no digit, or a suffix
        /// that is not recognised, zeroes the value and throws FormatException.
        /// </summary>
        void InitWith(string s)
        {
            int lastIndex = s.LastIndexOfAny(HugeNumHelper.ASCII_DIGITS);
            if (lastIndex >= 0)
            {
                string first = s.Substring(0, lastIndex + 1);
                string second = s.Substring(lastIndex + 1);
                double v1 = double.Parse(first, CultureInfo.InvariantCulture);
                int v2;
                if (HugeNumHelper.SuffixToExponent(second, out v2))
                {
                    InitWith(v1);
                    exponent += v2;
                }
                else
                {
                    significand = 0;
                    exponent = 0;
                    throw new FormatException();
                }
            }
            else
            {
                significand = 0;
                exponent = 0;
                throw new FormatException(); 
            }
        }

        /// <summary>
        /// Chooses a parser by the shape of the text: a trailing letter goes to the suffix parser,
        /// a dot to an invariant-culture double, and plain digits to long.Parse. Null or empty
        /// gives zero, and the text is trimmed first so the letter and dot checks see its real
        /// ends.
        /// </summary>
        public HugeNum(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                significand = 0;
                exponent = 0;
                return;
            }

            s = s.Trim();

            if (s.IndexOf('.') >= 0)
            {
                if (HugeNumHelper.StringEndsWithLetter(s))
                {
                    significand = 0;
                    exponent = 0;
                    InitWith(s);
                }
                else
                {
                    significand = 0;
                    exponent = 0;
                    InitWith(double.Parse(s, CultureInfo.InvariantCulture));
                }
            }
            else if (HugeNumHelper.StringEndsWithLetter(s))
            {
                significand = 0;
                exponent = 0;
                InitWith(s);
            }
            else
            {
                // Only overflow is caught, and a digit string too long for a long is parsed again
                // as a double and sent through InitWith; text that is not a number lets the
                // FormatException from long.Parse propagate.
                try
                {
                    significand = long.Parse(s);
                    exponent = 0;
                }
                catch (OverflowException e)
                {
                    significand = 0;
                    exponent = 0;
                    InitWith(double.Parse(s));
                }
            }

            // Restores the canonical zero whichever branch ran.
            if (significand == 0)
                exponent = 0;
        }

        /// <summary>
        /// Encodings differ, so 1 may be stored as 1 × 10^0 or as, say, 10000 × 10^-4; the second
        /// test accepts any power-of-ten significand whose digit count cancels the exponent.
        /// </summary>
        public bool IsOne()
        {
            if (1 == significand && exponent == 0)
                return true;

            int log_10 = HugeNumHelper.Log10(significand);
            return HugeNumHelper.POW_OF_10[log_10] == significand 
                && log_10 + exponent == 0;
        }

        public bool IsZero()
        {
            return significand == 0;
        }

        public bool NonZero()
        {
            return significand != 0;
        }

        public bool IsPositive()
        {
            return significand > 0;
        }

        public bool IsNegative()
        {
            return significand < 0;
        }

        /// <summary>
        /// long.MinValue has no positive counterpart in a long, so it is divided by 10 and its
        /// exponent raised by one, which loses the last digit; every other value just flips its
        /// sign.
        /// </summary>
        public HugeNum Negate()
        {
            HugeNum result = this;
            if (result.significand == long.MinValue)
            {
                result.significand = -(result.significand/10);
                ++result.exponent;
            }
            else
            {
                result.significand = -result.significand;
            }
            return result;
        }
        
        /// <summary>
        /// Used when the double path in Pow(int) overflows: p is split as 300·q + r and the result
        /// is built as (v^300)^q × v^r, so p = 650 gives q = 2 and r = 50.
        /// </summary>
        private static HugeNum Pow(HugeNum v, int p)
        {
            int q = p / 300;
            int r = p % 300;
            HugeNum result = v.Pow(300).Pow(q);
            if (r != 0)
            {
                result = result * v.Pow(r);
            }
            return result;
        }

        /// <summary>
        /// Zero is checked before x == 0, so zero to any power, including 0, yields zero. Otherwise
        /// the significand is reduced to a mantissa and a magnitude, the mantissa is raised in
        /// double, and x times the magnitude is added to the exponent: for 25^3 the mantissa is
        /// 2.5, v = 15.625 is encoded as 156250 × 10^-4, and -4 + 3 = -1 gives 15625.
        /// </summary>
        public HugeNum Pow(int x)
        {
            if (IsZero()) return zero;
            if (x == 0) return one;
            if (1 == x) return this;

            int log10 = HugeNumHelper.Log10(significand);
            int exp = this.exponent + log10;
            double v = System.Math.Pow(significand/(double) HugeNumHelper.EXP_TO_VAL[log10], x);

            // Infinity or NaN means the mantissa power left double range, so the chunked static
            // Pow takes over.
            if (double.IsInfinity(v) || double.IsNaN(v))
            {
                return Pow(this, x);
            }
            int exponent = x * exp;
            HugeNum result = new HugeNum(v);
            result.exponent += exponent;
            return result;
        }

        /// <summary>
        /// These conversions let plain numbers mix with HugeNum, as in the this &lt; 1000 test in
        /// Ceiling.
        /// </summary>
        public static implicit operator HugeNum (int v)
        {
            return new HugeNum(v);
        }

        public static implicit operator HugeNum (uint v)
        {
            return new HugeNum(v);
        }

        public static implicit operator HugeNum (long v)
        {
            return new HugeNum(v);
        }

        public static implicit operator HugeNum (ulong v)
        {
            return new HugeNum(v);
        }

        public static implicit operator HugeNum (float v)
        {
            return new HugeNum(v);
        }

        public static implicit operator HugeNum (double v)
        {
            return new HugeNum(v);
        }

        public static HugeNum operator -(HugeNum a)
        {
            return a.Negate();
        }

        public static HugeNum operator +(HugeNum a, HugeNum b)
        {
            bool changed;
            return Add(a, b, out changed);
        }

        public static HugeNum operator -(HugeNum a, HugeNum b)
        {
            bool changed;
            return Subtract(a, b, out changed);
        }

        /// <summary>
        /// Multiplies the significands in double, encodes the product again and adds both
        /// exponents: (3 × 10^2) × (4 × 10^-1) gives 12, stored as 120000 × 10^-4, and then -4 + 2
        /// - 1 = -3, which is 120. The IsOne checks return the other operand with its encoding
        /// untouched.
        /// </summary>
        public static HugeNum operator *(HugeNum a, HugeNum b)
        {
            if (a.IsZero() || b.IsZero())
                return zero;

            if (a.IsOne())
                return b;

            if (b.IsOne())
                return a;

            double s = a.significand * (double)b.significand;
            HugeNum result = zero;
            result.InitWith(s);
            result.exponent += a.exponent + b.exponent;
            return result;
        }

        /// <summary>
        /// A zero numerator is checked first, so 0 / 0 gives zero, and a zero divisor gives
        /// long.MaxValue × 10^300 instead of throwing. Otherwise the quotient of the significands
        /// is encoded and the exponent difference added, so 1 / 3 gives 3333 × 10^-4.
        /// </summary>
        public static HugeNum operator /(HugeNum a, HugeNum b)
        {
            if (a.IsZero())
                return zero;

            if (b.IsZero())
                return new HugeNum(long.MaxValue, 300);

            
            double s = a.significand / (double)b.significand;
            var result = zero;
            result.InitWith(s);
            result.exponent += a.exponent - b.exponent;
            return result;
        }
        
        /// <summary>
        /// Orders by sign first, then by decimal magnitude, and compares the mantissas as doubles
        /// only when the magnitudes are equal. Between two negatives the larger magnitude is the
        /// smaller number, hence the reversed returns in the else branch.
        /// </summary>
        public static bool operator >(HugeNum a, HugeNum b)
        {
            if (a.significand > 0 && b.significand < 0)
                return true;

            if (a.significand < 0 && b.significand > 0)
                return false;

            if (a.significand == 0 || b.significand == 0)
                return a.significand > b.significand;

            var log1 = HugeNumHelper.Log10(a.significand);
            var l1 = a.exponent + log1;
            var log2 = HugeNumHelper.Log10(b.significand);
            var l2 = b.exponent + log2;

            if (a.significand > 0)
            {
                if (l1 > l2)
                    return true;

                if (l1 < l2)
                    return false;

                return a.significand / (double)HugeNumHelper.EXP_TO_VAL[log1] 
                    > b.significand / (double)HugeNumHelper.EXP_TO_VAL[log2];
            }
            else
            {
                if (l1 > l2)
                    return false;

                if (l1 < l2)
                    return true;

                return a.significand / (double)HugeNumHelper.EXP_TO_VAL[log1]
                    > b.significand / (double)HugeNumHelper.EXP_TO_VAL[log2];
            }
        }

        /// <summary>
        /// Mirrors operator &gt; with each outcome reversed; the mantissa tie-break uses &lt;
        /// directly.
        /// </summary>
        public static bool operator <(HugeNum a, HugeNum b)
        {
            if (a.significand > 0 && b.significand < 0)
                return false;

            if (a.significand < 0 && b.significand > 0)
                return true;

            if (a.significand == 0 || b.significand == 0)
                return a.significand < b.significand;

            var log1 = HugeNumHelper.Log10(a.significand);
            var l1 = a.exponent + log1;
            var log2 = HugeNumHelper.Log10(b.significand);
            var l2 = b.exponent + log2;

            if (a.significand > 0)
            {
                if (l1 > l2)
                    return false;

                if (l1 < l2)
                    return true;

                return a.significand / (double)HugeNumHelper.EXP_TO_VAL[log1] 
                    < b.significand / (double)HugeNumHelper.EXP_TO_VAL[log2];
            }
            else
            {
                if (l1 > l2)
                    return true;

                if (l1 < l2)
                    return false;

                return a.significand / (double)HugeNumHelper.EXP_TO_VAL[log1] 
                    < b.significand / (double)HugeNumHelper.EXP_TO_VAL[log2];
            }
        }

        /// <summary>
        /// Equal exponents reduce to comparing significands. Otherwise the magnitudes must match,
        /// and the significand with fewer digits is scaled up by the digit difference while its
        /// exponent drops by the same amount: 5 × 10^2 against 500 × 10^0 becomes 500 × 10^0 on
        /// both sides.
        /// </summary>
        public static bool operator ==(HugeNum a, HugeNum b)
        {
            if (a.significand == b.significand && a.significand == 0)
                return true;

            if (a.significand == 0 && b.significand != 0)
                return false;

            if (a.significand != 0 && b.significand == 0)
                return false;

            if (a.exponent == b.exponent)
                return a.significand == b.significand;

            var l1Log = HugeNumHelper.Log10(a.significand);
            var l1 = a.exponent + l1Log;
            var l2Log = HugeNumHelper.Log10(b.significand);
            var l2 = b.exponent + l2Log;

            if (l1 != l2)
                return false;

            long sig1;
            long sig2;
            int exp1;
            int exp2;
            if (l1Log >= l2Log)
            {
                sig1 = a.significand;
                exp1 = a.exponent;

                var l = l1Log - l2Log;

                sig2 = b.significand * HugeNumHelper.POW_OF_10[l];
                exp2 = b.exponent - l;
            }
            else
            {
                sig2 = b.significand;
                exp2 = b.exponent;

                var l = l2Log - l1Log;

                sig1 = a.significand * HugeNumHelper.POW_OF_10[l];
                exp1 = a.exponent - l;
            }

            return sig1 == sig2 && exp1 == exp2;
        }

        public static bool operator >=(HugeNum a, HugeNum b)
        {
            return a > b || a == b;
        }

        public static bool operator <=(HugeNum a, HugeNum b)
        {
            return a < b || a == b;
        }

        public static bool operator !=(HugeNum a, HugeNum b)
        {
            return !(a == b);
        }

        private static HugeNum Add(HugeNum a, HugeNum b, int level, out bool changed)
        {
            changed = false;
            return HugeNum.zero;
        }

        /// <summary>
        /// changed is true when the sum was actually computed, and false when one operand is
        /// returned alone because the two lie more than 300 decimal places apart at a's scale.
        /// </summary>
        public static HugeNum Add(HugeNum a, HugeNum b, out bool changed)
        {
            if (a.IsZero()) {
                changed = true;
                return b;
            }

            if (b.IsZero()) {
                changed = true;
                return a;
            }

            var log1 = HugeNumHelper.Log10(a.significand);
            var l1 = a.exponent + log1;
            var log2 = HugeNumHelper.Log10(b.significand);
            var l2 = b.exponent + log2;

            // Both magnitudes lie from 0 to 16. With no negative exponent the sum is exact long
            // arithmetic; otherwise each side becomes a double, so 125000 × 10^-4 plus 3 gives
            // 12.5 + 3 = 15.5, stored as 155000 × 10^-4.
            if (l1 >= 0 && l1 <= 16 && l2 >= 0 && l2 <= 16) {
                changed = true;
                if (a.exponent >= 0 && b.exponent >= 0) {
                    var v1 = a.significand * HugeNumHelper.POW_OF_10[a.exponent];
                    var v2 = b.significand * HugeNumHelper.POW_OF_10[b.exponent];
                    return new HugeNum(v1 + v2, 0);
                }

                double vv1;
                double vv2;
                if (a.exponent < 0) {
                    vv1 = a.significand / (double)HugeNumHelper.POW_OF_10[-a.exponent];
                } else {
                    vv1 = a.significand * HugeNumHelper.POW_OF_10[a.exponent];
                }

                if (b.exponent < 0) {
                    vv2 = b.significand / (double)HugeNumHelper.POW_OF_10[-b.exponent];
                } else {
                    vv2 = b.significand * HugeNumHelper.POW_OF_10[b.exponent];
                }
                return new HugeNum(vv1 + vv2);
            }


            // Magnitudes within ±16 with at least one below 1 are summed directly as doubles
            // through Math.Pow.
            if (l1 >= -16 && l1 <= 16 && l2 >= -16 && l2 <= 16) {
                var vv1 = a.significand * System.Math.Pow(10, a.exponent);
                var vv2 = b.significand * System.Math.Pow(10, b.exponent);
                changed = true;
                return new HugeNum(vv1 + vv2);
            }

            // t is b's exponent relative to a's, computed as a long so the difference of two ints
            // cannot overflow; l is where b's leading digit sits at a's scale.
            var t = (long)b.exponent - a.exponent;
            var l = log2 + t;


            if (l >= -300 && l <= 300) {
                changed = true;
                // Sums at a's scale, then adds a's exponent back after encoding.
                double v = a.significand + b.significand * System.Math.Pow(10, t);
                HugeNum result_ = HugeNum.zero;
                result_.InitWith(v);
                result_.exponent += a.exponent;
                return result_;
            }

            // b is so much larger that a is dropped; b1 gets exponent t + a.exponent, which equals
            // b.exponent.
            if (l > 300) {
                changed = false;
                HugeNum b1 = new HugeNum(b.significand, (int)t);
                b1.exponent += a.exponent;
                return b1;
            }

            // l is below -300, so b is too small to register next to a.
            changed = false;
            return a;
        }


        /// <summary>
        /// Subtraction adds the negation, so a b of long.MinValue loses its last digit through
        /// Negate.
        /// </summary>
        public static HugeNum Subtract(HugeNum a, HugeNum b, out bool changed)
        {
            return HugeNum.Add(a, b.Negate(), out changed);
        }

        /// <summary>
        /// Goes through ==, so equal values with different encodings are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is HugeNum && this == (HugeNum) obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Formats in three stages. Integers strictly between -1000 and 1000 print as digits.
        /// Values that fit a float and lie strictly between -1000 and 1000 are rounded up to an
        /// int, so 0.5 prints 1 and -0.5 prints 0. Everything else prints a mantissa followed by a
        /// suffix from HugeNumHelper.ExponentToSuffix.
        /// </summary>
        public override string ToString()
        {
            long l;
            if (ToLong(out l))
            {
                if (l < 1000 && l > -1000)
                {
                    return l.ToString();
                }
            }

            float v;
            if (TryGetFloat(out v))
            {
                if (v > -1000 && v < 1000)
                {
                    return Mathf.CeilToInt(v).ToString();
                }
            }

            var log10 = HugeNumHelper.Log10(this.significand);
            var exponent = this.exponent + log10;
            var significand = this.significand/(double) HugeNumHelper.EXP_TO_VAL[log10];

            string suffix = "";
            string numHead = "";
            int n = 0;
            // n sets how far the mantissa is shifted: 0 keeps it, 1 multiplies it by 10 and any
            // other value by 100, so mantissa 4.56 with n = 1 prints 45.6 followed by the suffix.
            if (exponent > 0)
            {
                suffix = HugeNumHelper.ExponentToSuffix(exponent, out n);
            }

            // A negative magnitude only reaches this point when TryGetFloat refused it, below
            // 10^-37, so F1 shows the value as zero to one decimal.
            if (exponent < 0)
            {
                numHead = (significand*System.Math.Pow(10, exponent)).ToString("F1", CultureInfo.InvariantCulture);
            }
            else if (n == 0)
            {
                numHead = significand.ToString("0.#", CultureInfo.InvariantCulture);
            }
            else if (1 == n)
            {
                numHead = (significand*10).ToString("0.#", CultureInfo.InvariantCulture);
            }
            else
            {
                numHead = (significand*100).ToString("0.#", CultureInfo.InvariantCulture);
            }

            return numHead + suffix;
        }

        /// <summary>
        /// Follows the same stages as ToString(), taking the head format from customformat.
        /// </summary>
        public string ToString(int num)
        {
            string customformat = "0.#";
            long l;
            if (ToLong(out l))
            {
                if (l < 1000 && l > -1000)
                {
                    return l.ToString();
                }
            }

            float v;
            if (TryGetFloat(out v))
            {
                if (v > -1000 && v < 1000)
                {
                    return Mathf.CeilToInt(v).ToString();
                }
            }

            var log10 = HugeNumHelper.Log10(this.significand);
            var exponent = this.exponent + log10;
            var significand = this.significand/(double) HugeNumHelper.EXP_TO_VAL[log10];

            string suffix = "";
            string numHead = "";
            int n = 0;
            if (exponent > 0)
            {
                suffix =  HugeNumHelper.ExponentToSuffix(exponent, out n);
            }

            if (exponent < 0)
            {
                numHead = (significand*System.Math.Pow(10, exponent)).ToString("F1", CultureInfo.InvariantCulture);
            }
            else if (n == 0)
            {
                numHead = significand.ToString(customformat, CultureInfo.InvariantCulture);
            }
            else if (1 == n)
            {
                numHead = (significand*10).ToString(customformat, CultureInfo.InvariantCulture);
            }
            else
            {
                numHead = (significand*100).ToString(customformat, CultureInfo.InvariantCulture);
            }

            return numHead + suffix;
        }

        public string ToTimer()
        {
            string result = "";

            return result;
        }

        /// <summary>
        /// Ignores this and parses s the same way as the string constructor.
        /// </summary>
        public HugeNum FromString(string s)
        {
            return new HugeNum(s);
        }

        /// <summary>
        /// Shows the raw fields next to the normalised form, for example {sig=125000, exp=-4
        /// sci=1.25E1}.
        /// </summary>
        public string DebugInfo()
        {
            var log10 = HugeNumHelper.Log10(this.significand);
            var exponent = this.exponent + log10;
            var significand = this.significand/(double) HugeNumHelper.EXP_TO_VAL[log10];
            var str = string.Format("{0}E{1}", significand.ToString(),
                exponent.ToString());
            return string.Format("{{sig={0}, exp={1} sci={2}}}", this.significand.ToString(),
                this.exponent.ToString(), str);
        }

        /// <summary>
        /// Reduces the value to one leading digit: 125000 × 10^-4 gives 1.25E1.
        /// </summary>
        public string ScientificNotation()
        {
            var log10 = HugeNumHelper.Log10(this.significand);
            var exponent = this.exponent + log10;
            var significand = this.significand/(double) HugeNumHelper.EXP_TO_VAL[log10];

            return string.Format("{0}E{1}", significand.ToString(),
                exponent.ToString());
        }

        public string ShowDetailNum()
        {
            return ScientificNotation();
        }

        /// <summary>
        /// Accepts magnitudes within ±37 so the result fits a float; the product is computed in
        /// double before the cast.
        /// </summary>
        public bool TryGetFloat(out float f)
        {
            var log10 = HugeNumHelper.Log10(significand);
            var exponent = this.exponent + log10;
            if (exponent >= -37 && exponent <= 37)
            {
                f = (float) (significand*System.Math.Pow(10, this.exponent));
                return true;
            }

            f = 0;
            return false;
        }

        /// <summary>
        /// Succeeds at once for exponent 0. Otherwise it succeeds only when the value has no
        /// fractional part and a magnitude from 0 to 17, and the checked cast catches anything past
        /// long range: 12 × 10^3 gives 12000, while 125000 × 10^-4 fails because it is 12.5.
        /// </summary>
        public bool ToLong(out long result)
        {
            if (this.exponent == 0)
            {
                result = significand;
                return true;
            }

            if (IsFloat())
            {
                result = 0;
                return false;
            }


            var log10 = HugeNumHelper.Log10(significand);
            var exponent = this.exponent + log10;

            if (exponent >= 0 && exponent <= 17)
            {
                try
                {
                    result = checked((long) (significand*System.Math.Pow(10, this.exponent)));
                    return true;
                }
                catch (OverflowException e)
                {
                    Console.WriteLine(e);
                }
            }
            result = 0;
            return false;
        }

        /// <summary>
        /// A non-zero exponent is still whole when the trailing zeros of the significand cover it:
        /// 120000 × 10^-4 has four, 4 - 4 = 0, so it is 12; 125000 × 10^-4 has three, giving -1, so
        /// it is fractional. Positive exponents always pass because the count is never negative.
        /// </summary>
        public bool IsFloat()
        {
            if (this.exponent == 0)
            {
                return false;
            }
            if (CountTailZeros(significand) + this.exponent >= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Whole values come back unchanged, and |value| &lt; 1 rounds to 1 or 0 by sign. Otherwise
        /// values below 1000 are rounded up in double, so 12.5 gives 13; values at or above 1000
        /// that have a fraction are returned as they are.
        /// </summary>
        public HugeNum Ceiling()
        {
            if( significand == 0 )
                return this;

            if( exponent >= 0 )
                return this;

            // The strict > lets a value whose trailing zeros exactly cancel the exponent, such as
            // 120000 × 10^-4, fall through and be computed again below as 12.
            if (CountTailZeros(significand) + this.exponent > 0)
                return this;

            if (HugeNumHelper.Log10(significand) + this.exponent < 0)
            {
                if (significand > 0)
                    return HugeNum.one;
                else
                    return HugeNum.zero;
            }

            if ( this < 1000 )
                return new HugeNum((long)System.Math.Ceiling(significand * System.Math.Pow(10, exponent)));

            return this;
        }

        /// <summary>
        /// Same steps as Ceiling but rounding down: 12.5 gives 12, 0.3 gives 0 and -0.3 gives -1.
        /// </summary>
        public HugeNum Floor() {
            if (significand == 0)
                return this;

            if (exponent >= 0)
                return this;

            if (CountTailZeros(significand) + this.exponent > 0)
                return this;

            if (HugeNumHelper.Log10(significand) + this.exponent < 0)
            {
                if (significand > 0)
                    return HugeNum.zero;
                else
                    return HugeNum.neg_one;
            }

            if ( this < 1000 )
                return new HugeNum((long)System.Math.Floor(significand * System.Math.Pow(10, exponent)));

            return this;
        }

        /// <summary>
        /// Rounds up through Ceiling, so 12.1 gives 13.
        /// </summary>
        public HugeNum Round() {
            return Ceiling();
        }

        public static HugeNum Ceiling(HugeNum v)
        {
            return v.Ceiling();
        }

        public static HugeNum Floor(HugeNum v)
        {
            return v.Floor();
        }

        /// <summary>
        /// Counts the factors of ten at the end of value by testing 10, 100 and so on, at most
        /// Log10(value) times: 12000 gives 3, and so does 1000.
        /// </summary>
        public static int CountTailZeros(long value)
        {
            // 如果只有一个数字，就返回 0 。
            if (value >= -9 && value <= 9)
                return 0;

            int count = 0;
            var log = HugeNumHelper.Log10(value);
            long v = 10;
            for (int i = 0; i < log; ++i)
            {
                if (value % v != 0) break;
                ++count;
                v *= 10;
            }

            return count;
        }

        /// <summary>
        /// A comma selects the raw pair form "significand,exponent", so "125000,-4" is 12.5, and
        /// any fields after the second are ignored; text without a comma goes to the string
        /// constructor.
        /// </summary>
        public static HugeNum Parse(string s)
        {
            if ( s.Contains(",") )
            {
                var segs = s.Split(',');
                return new HugeNum(long.Parse(segs[0]), int.Parse(segs[1]));
            }
            else
                return new HugeNum(s);
        }

    }
}
