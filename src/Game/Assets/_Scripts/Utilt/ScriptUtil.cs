/*
 * Provides general extension helpers for collections, enums, colours and platform-gated calls. The
 * mapping methods convert a sequence into a list, either keeping every result or only those whose
 * converter returns 1. The other helpers test membership, count, deduplicate, fill, tile, remove
 * by predicate and pair up flat arrays into dictionaries. Most accept a null container and return
 * a neutral result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DORLABEX.Util
{
    /// <summary>
    /// 通用工具类
    /// </summary>
    public static class ScriptUtil
    {
        public static List<TValue> FindAll<TKey, TValue>(Dictionary<TKey, TValue> dictionary,Predicate<TValue> test)
        {
            // Builds a new list of matching values in the dictionary's enumeration order; keys are
            // not tested.
            List<TValue> result = new List<TValue>();
            foreach (var keyValuePair in dictionary)
            {
                if (test(keyValuePair.Value))
                {
                    result.Add(keyValuePair.Value);
                }
            }

            return result;
        }
        
        /// <summary>
        /// Converters report status through their int return. The PartialMapping methods treat only
        /// 1 as success and keep the out value only then.
        /// </summary>
        public delegate int Converter<in T1,TResult>(T1 arg1, out TResult result);
        public delegate int Converter<in T1,in T2,TResult>(T1 arg1,T2 arg2, out TResult result);

        /// <summary>
        /// 完整映射
        /// </summary>
        public static List<TDst> FullMapping<TSrc,TDst>(this IEnumerable<TSrc> source,Func<TSrc,TDst> converter,List<TDst> target = null)
        {
            // A null source leaves target as passed, so the result can be null. A supplied target
            // is appended to, not cleared.
            if(source != null)
            {
                if(target == null){target = new List<TDst>();}
                foreach (var src in source)
              {
                  target.Add(converter(src));
              }
            }
            return target;
        }

        /// <summary>
        /// 部分映射,目标ID不存在时，转化非法
        /// </summary>
        public static List<TDst> PartialMapping<TSrc,TDst>(this IEnumerable<TSrc> source, Converter<TSrc,TDst> converter,List<TDst> target = null)
        {
            if(source != null)
            {
                if(target == null)
                {
                    target = new List<TDst>();
                }
                foreach (var src in source)
              {
                  var result = converter(src,out TDst dst);
                  // Any return other than 1 drops this element, so the result can be shorter than
                  // the source.
                  if(1 == result)
                  {
                      target.Add(dst);
                  }
              }
            }
            return target;
        }
        
        
        
        public static List<TDst> FullMapping<TSrc,TDst,TKey>(this IEnumerable<KeyValuePair<TKey,TSrc>> source,Func<TKey,TSrc,TDst> converter,List<TDst> target = null)
        {
            // Works like the sequence form of FullMapping, but hands the converter each key and
            // value separately.
            if(source != null)
            {
                if(target == null){target = new List<TDst>();}
                foreach (var kp in source)
              {
                  target.Add(converter(kp.Key,kp.Value));
              }
            }
            return target;
        }
        
        public static List<TDst> PartialMapping<TSrc,TDst,TKey>(this IEnumerable<KeyValuePair<TKey,TSrc>> source, Converter<TKey,TSrc,TDst> converter,List<TDst> target = null)
        {
            if(source != null)
            {
                if(target == null)
                {
                    target = new List<TDst>();
                }
                foreach (var kp in source)
              {
                  var result = converter(kp.Key,kp.Value,out TDst dst);
                  // As in the sequence form, only a return of 1 keeps the converted value.
                  if(1 == result)
                  {
                      target.Add(dst);
                  }
              }
            }
            return target;
        }


        public static bool ToEnum<T>(int enumValue,ref T result)
        {
            var type = typeof(T);
            // When T is not an enum or the number names no declared member, result is left
            // untouched and false is returned, so a value preloaded into result survives.
            if(type.IsEnum && Enum.IsDefined(type,enumValue))
            {
                result = (T)Enum.ToObject(type,enumValue);
                return true;
            }
            return false;
        }

        public static T ToEnum<T>(int enumValue, T fallback)
        {
            var type = typeof(T);
            // Enum.IsDefined accepts only declared member values, so combined flag values that no
            // single member declares also yield fallback.
            if(type.IsEnum && Enum.IsDefined(type,enumValue))
            {
                return (T)Enum.ToObject(type,enumValue);
            }
            return fallback;
        }
        
        public static T ToEnum<T>(string enumName, T fallback)
        {
            if (!string.IsNullOrEmpty(enumName))
            {
                var type = typeof(T);
                // Only exact member names pass Enum.IsDefined, so matching is case-sensitive and
                // numeric text such as "1" falls back.
                if (Enum.IsDefined(type, enumName))
                {
                    return (T)Enum.Parse(type, enumName);
                }
            }
            return fallback;
        }
        
        /// <summary>
        /// 安全使用模式,在真机上调用方法
        /// </summary>
        [Conditional("UNITY_IOS"),Conditional("UNITY_ANDROID")]
        public static void InvokeOnRealDevice(Action func)
        {
            // The Conditional attributes keep calls only in builds defining UNITY_IOS or
            // UNITY_ANDROID, argument evaluation included. In those builds, func runs only when
            // AppUtil.IsRealDevice returns true.
            if(AppUtil.IsRealDevice())
            {
                func();
            }
        }

        [Conditional("UNITY_IOS")]
        public static void InvokeOnIosDevice(Action func)
        {
            // Calls are removed from builds without UNITY_IOS. The platform check then keeps func
            // from running anywhere but an iPhone player, such as the editor with that target.
            if(RuntimePlatform.IPhonePlayer == Application.platform)
            {
                func();
            }
        }

        [Conditional("UNITY_ANDROID")]
        public static void InvokeOnAndroidDevice(Action func)
        {
            // Calls are kept only where UNITY_ANDROID is defined, and func runs only on an Android
            // player.
            if(RuntimePlatform.Android == Application.platform)
            {
                func();
            }
        }

        public static bool Contains<T>(T[] arr, T value)
        {
            // Compares with T's default equality through Array.IndexOf.
            return Array.IndexOf(arr, value) >= 0;
        }
        
        public static bool ContainsAll<T>(this T[] arr,IEnumerable<T> items)
        {
            // A null or empty array gives false even for empty items, while a non-empty array with
            // empty items gives true because nothing fails. Each item costs a linear search.
            if(null == arr || 0 == arr.Length)
            {return false;}
            foreach (var item in items)
            {
                if(Array.IndexOf(arr, item) < 0)
                {
                    return false;
                }
            }
            return true;
        }
        
        public static bool ContainsAll<T>(this T[] arr,params T[] items)
        {
            // Uses the same rules for the params form.
            if(null == arr || 0 == arr.Length)
            {return false;}
            foreach (var item in items)
            {
                if(Array.IndexOf(arr, item) < 0)
                {
                    return false;
                }
            }
            return true;
        }
        
        public static bool ContainsAnyOf<T>(this T[] arr,IEnumerable<T> items)
        {
            // Stops at the first item found. A null or empty array, or empty items, give false.
            if(null == arr || 0 == arr.Length)
            {return false;}
            foreach (var item in items)
            {
                if(Array.IndexOf(arr, item) >= 0)
                {
                    return true;
                }
            }
            return false;
        }
        
        public static bool ContainsAnyOf<T>(this T[] arr,params T[] items)
        {
            if(null == arr || 0 == arr.Length)
            {return false;}
            foreach (var item in items)
            {
                if(Array.IndexOf(arr, item) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static Dictionary<T, T> ToDictionary<T>(T[] items)
        {
            if (items == null) return null;
            var result = new Dictionary<T, T>();
            // Reads the array as alternating key and value entries, rounded down to an even
            // length. With 5 items, pairs (0,1) and (2,3) are stored and item 4 is ignored. A
            // repeated key keeps the later value.
            for (int count = items.Length/2*2, i = 0; i < count; i += 2)
            {
                result[items[i]] = items[i + 1];
            }
            return result;
        }

        public static Dictionary<T, T> ToDictionary<T>(List<T> items)
        {
            if (items == null) return null;
            var result = new Dictionary<T, T>();
            // Pairs a list's items the same way as the array form.
            for (int count = items.Count/2*2, i = 0; i < count; i += 2)
            {
                result[items[i]] = items[i + 1];
            }
            return result;
        }


        public static void ClearOrCreate<T>(ref List<T> list)
        {
            // Clears an existing collection to reuse its storage and allocates only when the
            // reference is null, which is why it is passed by ref.
            if(null == list)
            {
                list = new List<T>();
            }
            else
            {
                list.Clear();
            }
        }

        /// <summary>
        /// Dictionary counterpart of the list form, with the same clear-or-allocate rule.
        /// </summary>
        public static void ClearOrCreate<TKey,TValue>(ref Dictionary<TKey,TValue> dictionary)
        {
            if(null == dictionary)
            {
                dictionary = new Dictionary<TKey, TValue>();
            }
            else
            {
                dictionary.Clear();
            }
        }
        
        /// <summary>
        /// 安全删除第一个符合条件的元素
        /// </summary>
        public static bool Remove<TKey, TValue>(this Dictionary<TKey, TValue> dictionary,Func<TKey,TValue,bool> test)
        {
            if(null == dictionary)
            {
                return false;
            }
            foreach (var kv in dictionary)
            {  
                if(test(kv.Key,kv.Value))
                {
                    // Returning right after the removal means the changed dictionary is never
                    // enumerated again. Only the first match in enumeration order is removed.
                    dictionary.Remove(kv.Key);
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// 安全删除所有符合条件的元素
        /// </summary>
        public static int RemoveAll<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Func<TKey,TValue,bool> test)
        {
            if(null == dictionary)
            {
                return 0;
            }

            int countRemoved = 0;
            // Snapshots keys and values first, because changing a dictionary during foreach breaks
            // the enumerator. Keys and Values enumerate in the same order, so index i pairs them.
            var keys = new List<TKey>(dictionary.Keys);
            var values = new List<TValue>(dictionary.Values);
            for (int i = keys.Count - 1; i >= 0; i--)
            {
                if(test(keys[i],values[i]))
                {
                    dictionary.Remove(keys[i]);
                    countRemoved++;
                }                
            }
            return countRemoved;
        }

        public static List<T> Fill<T>(this List<T> list, T item, int repeat, bool clearBeforeFill = false)
        {
             // A null list or a repeat of zero or less returns the list unchanged, without
             // clearing it.
             if(null != list && repeat > 0)
             {
                 if(clearBeforeFill) list.Clear();

                 // Reserves capacity once so the Add loop never reallocates: 3 existing items plus
                 // repeat 4 reserves 7.
                 var targetCapacity = list.Count + repeat;
                 if(list.Capacity < targetCapacity)
                 {
                     list.Capacity = targetCapacity;
                 }

                 for (int i = 0; i < repeat; i++)
                 {
                     list.Add(item);
                 }
             }

            return list;
        }

        public static Dictionary<T,int> Occurring<T>(this IEnumerable<T> source, Dictionary<T,int> occurs)
        {
            // Adds counts into occurs, creating it when null, so reusing one dictionary across
            // calls accumulates totals. ["a","b","a"] gives a=2, b=1.
            if(null == occurs)
            {
                occurs = new Dictionary<T,int>();
            }
            foreach (var src in source)
            {
                if (!occurs.TryGetValue(src, out int count))
                {
                    occurs[src] = 1;
                }else
                {
                    occurs[src] = count + 1;
                }
            }

            return occurs;
        }
        
        public static  int Occurring<T>(this IEnumerable<T> source, T item)
        {
            int count = 0;
            foreach (var src in source)
            {
                // The default comparer handles null items, so passing a null item counts the
                // nulls.
                if (EqualityComparer<T>.Default.Equals(src,item))
                {
                    count++;
                }
            }

            return count;
        }

        public static List<T> Distinct<T>(this IEnumerable<T> source)
        {
            List<T> results = new List<T>();
            HashSet<T> buf = new HashSet<T>();
            // Keeps the first occurrence of each value in source order: [3,1,3,2,1] gives [3,1,2].
            foreach (var src in source)
            {
                if (!buf.Contains(src))
                {
                    buf.Add(src);
                    results.Add(src);
                }
            }
            return results;
        }

        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key,
            TValue fallback)
        {
            // A null dictionary yields fallback, just like a missing key.
            if(dictionary == null)
            {
                return fallback;
            }
            return dictionary.TryGetValue(key,out var value) ? value : fallback;
        }

        public static void TouchAll<T>(this T[] arr, Action<T> func)
        {
            // A null array runs func zero times.
            var count = arr != null?arr.Length : 0;
            for (var index = 0; index < count; ++index)
            {
                func(arr[index]);
            }
        }

        public static Color ColorFromInt32(int value)
        {
            // Reads the low 24 bits as 0xRRGGBB and forces full alpha, ignoring the top byte.
            // 0x112233 gives r 17, g 34, b 51, a 255.
            byte r = (byte)((value >> 16) & 0xFF);
            byte g = (byte)((value >> 8) & 0xFF);
            byte b = (byte)(value & 0xFF);
            return new Color32(r,g,b,0xFF);
        }
        
        public static T[] Populate<T>(this T value,int num)
        {
            // Every slot receives the same value; for reference types, all slots share one
            // reference.
            var array = new T[num];
            for (var i = 0; i < num; i++)
            {
                array[i] = value;
            }
            return array;
        }
        
        public static T[] Populate<T>(this T[] value,int num)
        {
            // Tiles the whole array num times: {a,b} with num 3 gives {a,b,a,b,a,b}.
            var lenEach = value.Length;
            var array = new T[num * lenEach];
            for (var i = 0; i < num; i++)
            {
                Array.Copy(value,0,array,i * lenEach,lenEach);
            }
            return array;
        }
        
        
        public static string [] Range(this string format,int start, int stop, int step=1)
        {
            var list = new List<string>();
            // Formats each i from start up to but excluding stop: "slot{0}".Range(0,6,2) gives
            // slot0, slot2, slot4. A start at or past stop gives an empty array.
            for (var i = start; i < stop; i += step)
            {
                list.Add(string.Format(format,i));
            }
            return list.ToArray();
        }
    }

}
