/*
 * Animates one experience pickup. Initialize places it at a world position plus offset on the
 * Default layer, and FlyToUI pops it out in a random direction, then flies it to the world point
 * that matches a UI position. The stored amount is added to the user's experience only when the
 * flight finishes, after the object is pushed back and hidden.
 */
using DG.Tweening;
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.Managers;
using UnityEngine;
namespace JalriDor.Games
{
    /// <summary>
    /// 经验
    /// </summary>
    public class EffectExp : MonoBehaviour
    {
        /// <summary>
        /// 最小水平生成角度
        /// </summary>
        [Header("生成角度范围")]
        public float minHorSpawnAngle=10f;

        /// <summary>
        /// 最大水平生成角度
        /// </summary>
        public float maxHorSpawnAngle=30f;

        /// <summary>
        /// 最小垂直生成角度
        /// </summary>
        public float minVerSpawnAngle = 10f;

        /// <summary>
        /// 最大垂直生成角度
        /// </summary>
        public float maxVerSpawnAngle = 30f;

        /// <summary>
        /// 最小弹出距离
        /// </summary>
        [Header("弹出距离")]
        public float minDistance = 1f;

        /// <summary>
        /// 最大弹出距离
        /// </summary>
        public float maxDistance = 2f;

        /// <summary>
        /// 飞向目标的时间
        /// </summary>
        [Header("飞向目标的速度")]
        public float flyTime = 1.5f;

        /// <summary>
        /// 生成偏移量
        /// </summary>
        [Header("生成偏移量")]
        public Vector3 offset;

        /// <summary>
        /// 值
        /// </summary>
        private DORLABEX.Math.HugeNum valueCount;

        /// <summary>
        /// 缓存池
        /// </summary>
        private DropEffectSpawner spawner;

        /// <summary>
        /// These hold the most recent randomized values and are only used inside GetRandomForce.
        /// </summary>
        private float horAngle;
        private float verAngle;
        private float distance;

        /// <summary>
        /// 随机生成一个符号
        /// </summary>
        /// <returns></returns>
        private int RandomSign()
        {
            // The integer overload excludes its upper bound, so this yields 0 or 1 with equal
            // chance, mapped to -1 or +1.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// 获得一个随机的方向力
        /// </summary>
        /// <returns></returns>
        private Vector3 GetRandomForce()
        {
            // For example, horAngle 20 and verAngle 0 tilt Vector3.up 20° around the forward axis
            // to about (-0.34, 0.94, 0); with distance 1.5 the offset is about (-0.51, 1.41, 0).
            // The rotations keep unit length, so the result's length equals distance.
            horAngle = UnityEngine.Random.Range(minHorSpawnAngle, maxHorSpawnAngle) * RandomSign();
            verAngle = UnityEngine.Random.Range(minVerSpawnAngle, maxVerSpawnAngle) * RandomSign();
            distance = UnityEngine.Random.Range(minDistance, maxDistance);

            return (Quaternion.AngleAxis(verAngle, Vector3.up) * Quaternion.AngleAxis(horAngle, Vector3.forward) * Vector3.up).normalized * distance;
        }

        public void Initialize(DropEffectSpawner spawner, DORLABEX.Math.HugeNum valueCount, Vector3 position)
        {
            this.spawner = spawner;
            this.valueCount = valueCount;

            spawner.SetObjectLayer(gameObject, LayerMask.NameToLayer("Default"));
            transform.position = position + offset;
            gameObject.SetActive(true);
        }

        public void FlyToUI(Vector3 UIPos)
        {
            // Switches to the Showcase layer for the flight; Initialize sets it back to Default
            // when the object is reused.
            spawner.SetObjectLayer(gameObject, LayerMask.NameToLayer("Showcase"));

            Sequence sequence = DOTween.Sequence();
            sequence.SetSpeedBased(true);
            // The pickup pops out to a random offset, pauses 0.1 s, then moves to the UI point's
            // world position over flyTime with InOutSine easing.
            sequence.Append(transform.DOMove(transform.position + GetRandomForce(), 0.5f));
            sequence.AppendInterval(0.1f);
            sequence.Append(transform.DOMove(spawner.GetUI2WorldPosition(UIPos), flyTime).SetEase(Ease.InOutSine));

            sequence.AppendCallback(() =>
            {
                ExtentionFun.Push(gameObject);
                gameObject.SetActive(false);
                MBSingleton<UserController>.Instance.AddExp(valueCount);
            });
        }
    }
}
