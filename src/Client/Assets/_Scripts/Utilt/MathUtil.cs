/*
 * Computes planar and 3D distances and picks or shuffles elements of arrays and lists. The squared
 * forms skip the square root so callers can compare against a squared radius, and the ref
 * overloads avoid copying vectors. The pickers draw from UnityEngine.Random and so share Unity's
 * global random state, while Shuffle uses its own System.Random.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORLABEX.Util
{
    public static class MathUtil
    {
        /// <summary>
        /// Ignores y and measures on the ground plane: (0,5,0) to (3,-2,4) gives sqrt(9+16) = 5.
        /// </summary>
        public static float DistanceXZ(ref Vector3 a, ref Vector3 b)
        {
            var xdiff = a.x - b.x;
            var zdiff = a.z - b.z;
            return Mathf.Sqrt(xdiff * xdiff + zdiff * zdiff);
        }

        /// <summary>
        /// Ignores z instead, measuring in the x/y plane.
        /// </summary>
        public static float DistanceXY(ref Vector3 a, ref Vector3 b)
        {
            float xdiff = a.x - b.x;
            float ydiff = a.y - b.y;
            return Mathf.Sqrt(xdiff * xdiff + ydiff * ydiff);
        }

        /// <summary>
        /// Squared values keep the order of distances, so comparisons need no Mathf.Sqrt: (1,1) to
        /// (4,5) gives 9+16 = 25.
        /// </summary>
        public static float SqrDistance(ref Vector2 a, ref Vector2 b)
        {
            float xdiff = a.x - b.x;
            float ydiff = a.y - b.y;
            return (xdiff * xdiff + ydiff * ydiff);
        }
        
        public static float SqrDistance(ref Vector3 a, ref Vector3 b)
        {
            float xdiff = a.x - b.x;
            float ydiff = a.y - b.y;
            float zdiff = a.z - b.z;
            return (xdiff * xdiff + ydiff * ydiff + zdiff * zdiff);
        }
        
        /// <summary>
        /// By-value twin of the ref overload, usable with property values, which cannot be passed
        /// by ref.
        /// </summary>
        public static float SqrDistance(Vector3 a, Vector3 b)
        {
            float xdiff = a.x - b.x;
            float ydiff = a.y - b.y;
            float zdiff = a.z - b.z;
            return (xdiff * xdiff + ydiff * ydiff + zdiff * zdiff);
        }

        public static float SqrDistanceXZ(ref Vector3 a, ref Vector3 b)
        {
            var xdiff = a.x - b.x;
            var zdiff = a.z - b.z;
            return xdiff * xdiff + zdiff * zdiff;
        }

        public static float SqrDistanceXY(ref Vector3 a, ref Vector3 b)
        {
            float xdiff = a.x - b.x;
            float ydiff = a.y - b.y;
            return xdiff * xdiff + ydiff * ydiff;
        }

        /// <summary>
        /// distSq must already be squared: for a range of 5, pass 25. A point exactly at the range
        /// counts as inside because of &lt;=.
        /// </summary>
        public static bool WithinRangeSqrXZ(ref Vector3 a, ref Vector3 b, float distSq)
        {
            return SqrDistanceXZ(ref a, ref b)<=distSq;
        }

        public static bool WithinRangeSqrXY(ref Vector3 a, ref Vector3 b, float distSq)
        {
            return SqrDistanceXY(ref a, ref b)<=distSq;
        }

        /// <summary>
        /// Null or empty input yields default(T), which cannot be told apart from a stored default;
        /// RandomSelect reports that case. A single element is returned without calling
        /// Random.Range. Range's exclusive upper bound lets every index from 0 to count-1 be drawn.
        /// </summary>
        public static T RandomPick<T>(T[] arr)
        {
            int count = arr != null ? arr.Length : 0;
            if(count > 0)
            {
                return (1 == count) ? arr[0] : arr[UnityEngine.Random.Range(0, count)];
            }
            return default(T);
        }

        public static T RandomPick<T>(this List<T> list)
        {
            int count = list != null ? list.Count : 0;
            if(count > 0)
            {
                return (1 == count) ? list[0] : list[UnityEngine.Random.Range(0, count)];
            }
            return default(T);
        }
        
        /// <summary>
        /// Unlike RandomSelect, this draws a random number even for a single element.
        /// </summary>
        public static bool RandomChoice<T>(List<T> source, out T result)
        {
            if (source == null || source.Count == 0)
            {
                result = default(T);
                return false;
            }
            result = source[UnityEngine.Random.Range(0, source.Count)];
            return true;
        }

        /// <summary>
        /// Returns false with default(T) on null or empty input. A single element is returned
        /// without a random draw.
        /// </summary>
        public static bool RandomSelect<T>(this List<T> source, out T result)
        {
            if (source == null || source.Count == 0)
            {
                result = default(T);
                return false;
            }
            
            int count = source.Count;
            if (1 == count)
            {
                result = source[0];
            }
            else
            {
                result = source[UnityEngine.Random.Range(0, count)];
            }
            return true;          
        }
        
        public static bool RandomSelect<T>(this T[] source, out T result)
        {
            if (source == null || source.Length == 0)
            {
                result = default(T);
                return false;
            }
            
            int count = source.Length;
            if (1 == count)
            {
                result = source[0];
            }
            else
            {
                result = source[UnityEngine.Random.Range(0, source.Length)];
            }
            return true;

        }
        
        /// <summary>
        /// Shuffles in place with Fisher–Yates: walking i down from the end, slot i swaps with a
        /// random j in 0..i. Next excludes its upper bound, hence i+1. For three items, i=2 draws
        /// from 0..2, then i=1 draws from 0..1. The Guid-hash seed gives each call its own
        /// sequence.
        /// </summary>
        public static void Shuffle<T>(this T[] inputArray)
        {
            var rd = new System.Random(System.Guid.NewGuid().GetHashCode());
            for (var i = inputArray.Length - 1; i > 0; i--)
            {
                var j = rd.Next(0, i + 1);
                var temp = inputArray[i];
                inputArray[i] = inputArray[j];
                inputArray[j] = temp;
            }
        }

        public static void Shuffle<T>(this List<T> inputArray)
        {
            var rd = new System.Random(System.Guid.NewGuid().GetHashCode());
            for (var i = inputArray.Count - 1; i > 0; i--)
            {
                var j = rd.Next(0, i + 1);
                var temp = inputArray[i];
                inputArray[i] = inputArray[j];
                inputArray[j] = temp;
            }
        }
    }
}
