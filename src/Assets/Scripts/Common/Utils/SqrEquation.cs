/*
 * Static helpers for game values: a quadratic in x from three integer coefficients, a uniform pick
 * among an enum's values, a percentage increase, a weighted index draw and a chance roll, with
 * every random draw going through UnityEngine.Random.
 */
using System;
using UnityEngine;

namespace JalriDor.Utils
{
    [Serializable]
    public class SqrEquationParameter
    {
        public int paramA = 0;
        public int paramB = 0;
        public int paramC = 0;
    }

    public class Formula
    {
        /// <summary>
        /// 一元二次方程
        /// </summary>
        /// <param name="value">x值</param>
        /// <param name="parameter">y值</param>
        /// <returns></returns>
        public static float SqrEquation(float value, SqrEquationParameter parameter)
        {
            // Computes a·x² + b·x + c: with a = 2, b = 3, c = 1 and x = 2 this is 8 + 6 + 1 = 15.
            return parameter.paramA * value * value + parameter.paramB * value + parameter.paramC;
        }

        /// <summary>
        /// 一元二次方程
        /// </summary>
        /// <param name="value">x值</param>
        /// <param name="parameter">y值</param>
        /// <returns></returns>
        public static int SqrEquation(int value, SqrEquationParameter parameter)
        {
            return parameter.paramA * value * value + parameter.paramB * value + parameter.paramC;
        }


        /// <summary>
        /// 枚举随机
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T RandomEnum<T>()
        {
            Array values = Enum.GetValues(typeof(T));
            // Random.Range with ints excludes its upper bound, so each index from 0 to Length-1 is
            // equally likely.
            return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
        }

        /// <summary>
        /// 一个数值添加万分百分比
        /// </summary>
        /// <param name="value"></param>
        /// <param name="percent"></param>
        /// <returns></returns>
        public static int ValuePercentAdd(int value, float percent)
        {
            //如果没穿戴不用计算
            if (percent <= 0)
            {
                return value;
            }
            // percent is a fraction added to 1, and the product is floored: 7 with 0.5 gives 10.5,
            // then 10.
            return (int)Math.Floor(value * (1 + percent));
        }

        /// <summary>
        /// 权值随机
        /// </summary>
        /// <param name="weights"></param>
        /// <returns></returns>
        public static int WeightRandom(params int[] weights)
        {
            int index = - 1;

            //总权值
            int weightSum = 0;

            for (int i = 0; i < weights.Length; ++i)
            {
                weightSum += weights[i];
            }

            //当前随机值
            int currentWeight = UnityEngine.Random.Range(1, weightSum + 1);

            //上一个值总和
            int lastWeightSum = 0;

            // The roll lies in 1..weightSum because int Range excludes its maximum, and each index
            // owns the range (running sum, running sum + weight]. For {2, 0, 3}, rolls 1–2 pick 0
            // and 3–5 pick 2, while a zero weight owns nothing. When no range matches, as when
            // every weight is zero, the last index is returned; only an empty array gives -1.
            for (int i = 0; i < weights.Length; ++i)
            {
                index = i;
                //判断随机值是否在[上一个值总和 + 当前值]之间
                if (currentWeight > lastWeightSum && currentWeight <= lastWeightSum + weights[i])
                {
                    break;
                }
                lastWeightSum += weights[i];
            }

            return index;
        }

        /// <summary>
        /// 伪万分比
        /// </summary>
        /// <param name="percent"></param>
        /// <returns></returns>
        public static bool PercentRateRandom(float percent)
        {
            if (percent <= 0)
            {
                return false;
            }

            // percent is a fraction, so 0.25 becomes 25; the float Range includes 100, so a
            // percent of 1 always succeeds.
            float per = percent * 100f;

            return UnityEngine.Random.Range(0f, 100f) <= per;
        }
    }
}
