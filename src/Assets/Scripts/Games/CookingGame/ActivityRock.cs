/*
 * A clickable rock that starts kinematic and, on the first click, is handed to physics and flung
 * in a random near-upward direction with spin. Each accepted click and each collision asks the
 * attached Detection component to cast. Clicks are ignored for disableTime seconds after one is
 * accepted. adsCount is a counter that other code raises and reads.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.Games
{
    public class ActivityRock : TouchRayReceiver
    {
        [Header("角度")]
        public float minAngle = 15; //最小角度
        public float maxAngle = 30; //最大角度

        [Header("施加力度")]
        public float addForce = 300;

        [Header("点击后锁住点击的时间")]
        public float disableTime = 1f;

        [Header("是否可以吸附")]
        public bool isCanAds = true;

        private Rigidbody myRigidbody;
        private float randomAngle;

        private Detection detection;

        private bool isActive;
        private int adsCount;

        private float horAngle;
        private float verAngle;

        /// <summary>
        /// Needs a Rigidbody and a Detection component on the same object; the rock stays
        /// kinematic, and so is not moved by physics, until first clicked.
        /// </summary>
        private void Start()
        {
            myRigidbody = gameObject.GetComponent<Rigidbody>();
            myRigidbody.isKinematic = true;
            isActive = true;
            adsCount = 0;
            detection = gameObject.GetComponent<Detection>();

            detection.SetDetectDistance(3);
        }

        private void OnCollisionEnter(Collision collision)
        {
            detection.ActionCast();
        }

        /// <summary>
        /// 获取水平随机角度
        /// </summary>
        /// <returns></returns>
        private Vector3 GetRandomForce()
        {
            horAngle = Random.Range(minAngle, maxAngle); //横向角度（想象一个纬平面）
            verAngle = Random.Range(0, 360); //垂直角度（从0-360度）
            // Tilts up by horAngle about the z axis, then spins that about y by verAngle, so the
            // direction lies on a cone around up, between minAngle and maxAngle from vertical; at
            // 20° it is about 0.94 up and 0.34 sideways. The int Range gives whole degrees 0–359.
            return (Quaternion.AngleAxis(verAngle, Vector3.up) * (Quaternion.AngleAxis(horAngle, Vector3.forward) * Vector3.up)).normalized;
        }

        /// <summary>
        /// 石头点击事件
        /// </summary>
        /// <param name="hit"></param>
        public override void OnClick(RaycastHit hit)
        {
            // The lock check comes before base.OnClick, so locked clicks do nothing at all.
            if (!isActive)
            {
                return;
            }

            base.OnClick(hit);

            // 给小石头施加一个随机方向的力
            // 给力之前，获取力的方向
            if (myRigidbody.isKinematic)
            {
                myRigidbody.isKinematic = false;
            }

            detection.ActionCast();

            myRigidbody.AddForce(GetRandomForce() * addForce);

            // Torque is equal on all three axes: (60, 60, 60) with the default force of 300.
            myRigidbody.AddTorque(Vector3.one * addForce * 0.2f);


            isActive = false;

            // Re-enables clicks after disableTime through a DOTween delayed call.
            DOVirtual.DelayedCall(disableTime, () =>
            {
                isActive = true;
            });
        }

        /// <summary>
        /// 添加被选中的数量
        /// </summary>
        /// <param name="addCount"></param>
        public void AddAdsCount(int addCount = 1)
        {
            adsCount += addCount;
        }

        /// <summary>
        /// 获取被选中的数量
        /// </summary>
        /// <returns></returns>
        public int GetAdsCount()
        {
            return adsCount;
        }

    }
}
