/*
 * Converts text to booleans, numbers and vectors, returning fallbacks instead of throwing. It also
 * turns bytes into hex text and back, renders collections and objects as readable text, and slices
 * strings around a character. The integer parsers try an exact integer parse first, then an
 * invariant-culture float or double parse truncated toward zero, so "7.9" becomes 7. Using the
 * invariant culture keeps '.' as the decimal separator on every device locale.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace DORLABEX.Util
{
    public static class StringUtil
    {
        public static bool ToBoolean(string s)
        {
            // Null, empty and whitespace-only text give false. After trimming, only "false" or
            // "no" in any letter case give false and all other text is true, so " No " is false
            // but "0" and "off" are true.
            if(!string.IsNullOrEmpty(s))
            {
                s = s.Trim();
                if(string.Empty != s)
                {
                    var lower = s.ToLower();
                    if ("false" == lower || "no" == lower)
                    {
                        return false;
                    }

                    return true;
                }
            }
            return false;
        }
        
        public static short ToInt16(this string s, short fallback = 0)
        {
            if (null != s)
            {
                // Parses s untrimmed. "12.7" fails here; the float parse then yields 12.7, and the
                // cast truncates it to 12.
                if (short.TryParse(s, out short value))
                {
                    return value;
                }
                else if(float.TryParse(s, CultureInfo.InvariantCulture, out float fvalue))
                {
                    return (short)fvalue;
                }
            }
            return fallback;
        }
        
        public static ushort ToUInt16(this string s, ushort fallback = 0)
        {
            if (null != s)
            {
                // Follows the same integer-then-float path as ToInt16, returning an unsigned
                // 16-bit value.
                if (ushort.TryParse(s, out ushort value))
                {
                    return value;
                }
                else if(float.TryParse(s, CultureInfo.InvariantCulture, out float fvalue))
                {
                    return (ushort)fvalue;
                }
            }
            return fallback; 
        }

        public static int ToInt(this string s, int fallback = 0)
        {
            if(null != s)
            {
                // Trims before the integer parse. "-3.9" reaches the float branch and truncates to
                // -3.
                if (int.TryParse(s.Trim(), out int value))
                {
                    return value;
                }
                else if(float.TryParse(s, CultureInfo.InvariantCulture, out float fvalue))
                {
                    return (int)fvalue;
                }
            }
            return fallback;
        }
        
        public static uint ToUInt(this string s, uint fallback = 0)
        {
            // Unlike the other parsers, an empty string returns fallback before any parse.
            if (!string.IsNullOrEmpty(s))
            {
                if (uint.TryParse(s.Trim(), out uint value))
                {
                    return value;
                }
                else if(float.TryParse(s, CultureInfo.InvariantCulture, out float fvalue))
                {
                    return (uint)fvalue;
                }
            }
            return fallback;
        }

        public static long ToLong(this string s, long fallback = 0)
        {
            if(null != s)
            {
                if (long.TryParse(s.Trim(), out long value))
                {
                    return value;
                }
                else if(double.TryParse(s, CultureInfo.InvariantCulture, out double ddvalue))
                {
                    return (long)ddvalue;
                }
            }
            return fallback; 
        }
        
        public static ulong ToULong(this string s, ulong fallback = 0)
        {
            if(null != s)
            {
                if (ulong.TryParse(s.Trim(), out ulong value))
                {
                    return value;
                }
                else if(double.TryParse(s, CultureInfo.InvariantCulture, out double ddvalue))
                {
                    return (ulong)ddvalue;
                }
            }
            return fallback; 
        }

        public static float ToFloat(this string s,float fallback = 0.0f)
        {
            // Null, empty or unparsable text yields fallback.
            if(null != s && float.TryParse(s.Trim(), CultureInfo.InvariantCulture, out float value))
            {
                return value;
            }
            return fallback;
        }

        public static double ToDouble(this string s, double fallback = 0.0)
        {
            if(null != s && double.TryParse(s.Trim(), CultureInfo.InvariantCulture, out double value))
            {
                return value;
            }
            return fallback;
        }
        
        public static byte[] ToUTF8Bytes(string s)
        {
            return Encoding.UTF8.GetBytes(s);
        }

        public static Vector3 ToVector3(this string s, Vector3 defaultValue)
        {
            try
            {
                // Expects "x,y,z": "1,2.5,-3" gives (1, 2.5, -3). Parts after the third are
                // ignored. Fewer than three parts, a bad number or a null s all throw inside the
                // try and return defaultValue.
                string[] values = s.Split(',');
                Vector3 ret = Vector3.zero ;
                ret.x = float.Parse(values[0], CultureInfo.InvariantCulture);
                ret.y = float.Parse(values[1], CultureInfo.InvariantCulture);
                ret.z = float.Parse(values[2], CultureInfo.InvariantCulture);

                return ret;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        
        public static bool ToVector3(this string s, out Vector3 result)
        {
            try
            {
                // Parses the same way, but reports failure by returning false with result set to
                // Vector3.zero.
                string[] values = s.Split(',');
                result = Vector3.zero ;
                result.x = float.Parse(values[0], CultureInfo.InvariantCulture);
                result.y = float.Parse(values[1], CultureInfo.InvariantCulture);
                result.z = float.Parse(values[2], CultureInfo.InvariantCulture);

                return true;
            }
            catch (Exception)
            {
                result = Vector3.zero;
                return false;
            }
        }
        
        
        public static string BytesToHexString(byte [] bytes)
        {
            int numOfBtyes = bytes.Length;
            StringBuilder sb = new StringBuilder(numOfBtyes*2);
            for ( int i = 0 ; i < numOfBtyes ; ++i)
            {
                // Writes two lowercase hex digits per byte: {10, 255} gives "0aff".
                sb.AppendFormat("{0:x2}", bytes[i]);
            }
            
            return sb.ToString();
        }
 
        public static byte [] HexStringToBytes(string hex)
        {
            int numOfChars = hex.Length;
            byte[] bytes = new byte[numOfChars/2];
            for ( int i = 0 ; i < numOfChars ; i += 2)
            {
                // Converts each two-character pair in base 16, so "0aff" or "0AFF" gives {10,
                // 255}. The text length is expected to be even.
                bytes[i/2] = Convert.ToByte(hex.Substring(i,2),16);
            }
            return bytes;
        }

        public static string Stringify<T>(this IEnumerable<T> source)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            int count = 0;
            foreach (var val in source)
            {
                sb.Append(val?.ToString() ?? "<null>");
                sb.Append(", ");
                count++;
            }

            // Trims the trailing ", " only when something was appended: [1,2] gives "[1, 2]", and
            // an empty source gives "[]".
            if (count > 0)
            {
                sb.Remove(sb.Length-2,2);
            }
            sb.Append("]");
            return sb.ToString();
        }
        
        
        public static string Stringify<K,V>(this IDictionary<K,V> source)
        {
            // A null dictionary prints "<null>" and an empty one prints "{  }". Null values print
            // "<null>", while keys are taken as non-null.
            if(null == source) return "<null>";
            StringBuilder sb = new StringBuilder();
            sb.Append("{ ");
            if(source != null && source.Count > 0)
            {
                foreach (var kv in source)
                {
                    sb.Append(kv.Key.ToString());
                    sb.Append("=");
                    sb.Append(kv.Value?.ToString() ?? "<null>");
                    sb.Append(", ");
                }
                sb.Remove(sb.Length-2,2);
            }

            sb.Append(" }");
            return sb.ToString();
        }

        public static string Stringify(this object obj)
        {            
            StringBuilder sb = new StringBuilder();
            sb.Append("{ ");

            // Lists the public and private instance fields of the runtime type, quoting string
            // values, e.g. { name="a", hp=3 }. Properties are not shown.
            var fields = obj.GetType().GetFields(BindingFlags.Public|BindingFlags.NonPublic | BindingFlags.Instance);
            if (null != fields)
            {
                foreach (var fieldInfo in fields)
                {
                    sb.Append(fieldInfo.Name);
                    sb.Append("=");
                    var val = fieldInfo.GetValue(obj);

                    if (val is string)
                    {
                        sb.Append("\"");
                        sb.Append(val);
                        sb.Append("\"");
                    }
                    else
                    {
                        sb.Append(val ?? "<null>");
                    }

                    sb.Append(", ");
                }
                sb.Remove(sb.Length-2,2);
            }
            sb.Append(" }");
            return sb.ToString();
        }
        
        public static string SubstringAfter(this string s, char target)
        {
            // Returns the text after the first target: "a.b.c" gives "b.c". A target in last
            // position gives empty text, and a missing target returns s unchanged.
            var index = s.IndexOf(target);
            if(index >= 0)
            {
                if(index == s.Length-1) return string.Empty;
                return s.Substring(index+1);
            }
            return s;
        }
        
        public static string SubstringAfterLast(this string s, char target)
        {
            // Returns the text after the last target: "a.b.c" gives "c".
            var index = s.LastIndexOf(target);
            if(index >= 0)
            {
                if(index == s.Length-1) return string.Empty;
                return s.Substring(index+1);
            }
            return s;
        }
        
        public static string SubstringBefore(this string s, char target)
        {
            // Returns the text before the first target: "a.b.c" gives "a". A missing target
            // returns s whole.
            var index = s.IndexOf(target);
            if(index >= 0)
            {
                return s.Substring(0,index);
            }
            return s;
        }
        
        public static string SubstringBeforeLast(this string s,char target)
        {
            // Returns the text before the last target: "a.b.c" gives "a.b".
            var index = s.LastIndexOf(target);
            if(index >= 0)
            {
                return s.Substring(0,index);
            }
            return s;
        }
    }
}
