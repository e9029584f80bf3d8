/*
 * A collectable coin that is launched from a target transform with a random physics impulse, waits
 * to be tapped, then flies to a screen position and credits its value. Initialize copies the
 * target's position and axes, turns physics on and applies the impulse from GetRandomForce.
 * OnClick passes the coin to the spawner's CollectCoins. FlyToUI freezes physics, lifts the coin,
 * shows floating labels and tweens it to the UI point, then pools it and adds valueCount to the
 * user's chips. valueCount and spawner are set in Initialize and read by both later steps, so
 * Initialize must run first.
 */
using UnityEngine;
using DG.Tweening;
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Managers;
using DORLABEX.UI;
using DORLABEX.Math;

namespace JalriDor.Games
{
    public class GolddenCoin : TouchRayReceiver
    {
        [Header("生成角度范围")]
        public float minHeightAngle = 10;
        public float maxHeightAngle = 30;
        public float minDirectionAngle = 10;
        public float maxDirectionAngle = 30;
        [Header("力度范围")]
        public float minForce = 10;
        public float maxForce = 100;
        [Header("飞向目标的速度")]
        public float flySpeed = 15;

        private HugeNum valueCount;
        private Animator animator;
        private Rigidbody myRigidbody;
        private DropEffectSpawner spawner;

        private Vector3 defaultDropDirection;
        private Vector3 defaultForward;
        private Vector3 defaultUp;
        private float heightAngle;
        private float directionAngle;
        private Vector3 dropDirection;
        private int sign;
        private float force;

        #region 生成随机力
        private int RandomSign()
        {
            // The int overload of Random.Range excludes its maximum, so this draws 0 or 1 and each
            // sign has an even chance.
            return Random.Range(0, 2) == 0 ? 1 : -1;
        }

        private Vector3 GetRandomForce()
        {
            // One sign mirrors the whole launch: the drop direction is flipped and both tilt
            // angles are negated together, so the two sides are symmetric.
            sign = RandomSign();
            dropDirection = this.defaultDropDirection * sign;
            // The float overload of Random.Range includes both ends, so with the defaults
            // heightAngle lies in 10..30, then takes the sign; a draw of 20 with sign -1 gives
            // -20.
            heightAngle = Random.Range(minHeightAngle, maxHeightAngle) * sign;
            directionAngle = Random.Range(minDirectionAngle, maxDirectionAngle) * sign;
            force = Random.Range(minForce, maxForce);
            // Quaternions apply right to left: the direction is tilted about forward by
            // heightAngle, then turned about up by directionAngle. Normalizing before scaling
            // makes the vector's length exactly force, for example 50 units whatever the angles.
            return (Quaternion.AngleAxis(directionAngle, defaultUp) * Quaternion.AngleAxis(heightAngle, defaultForward) * dropDirection).normalized * force;
        }
        #endregion

        public void Initialize(DropEffectSpawner spawner, HugeNum valueCount, Transform target)
        {
            this.valueCount = valueCount;
            this.spawner = spawner;
            animator = gameObject.GetComponent<Animator>();
            myRigidbody = gameObject.GetComponent<Rigidbody>();
            // The coin falls on this layer; OnClick moves it to a different layer once it is
            // tapped.
            spawner.SetObjectLayer(gameObject, LayerMask.NameToLayer("OnlyPhysicsForDefault"));

            // FlyToUI leaves the body kinematic and without gravity, so both must be restored
            // before the impulse can move the coin.
            myRigidbody.isKinematic = false;
            myRigidbody.useGravity = true;
            transform.position = target.position;

            // The axes are stored before GetRandomForce reads them a few lines below.
            defaultDropDirection = target.right;
            defaultForward = target.forward;
            defaultUp = target.up;
            gameObject.SetActive(true);
            var RandomForce = GetRandomForce();
            animator.speed = 1;
            myRigidbody.AddForce(RandomForce);
        }

        public override void OnClick(RaycastHit hit)
        {
            // Base click handling runs first, then the sound, then the layer change and the
            // hand-off to the spawner.
            base.OnClick(hit);
            MBSingleton<AudioController>.Instance.PlayEffectSound(UIKitSettings.defaultSetting.clickGolddenCoin);
            spawner.SetObjectLayer(gameObject, LayerMask.NameToLayer("Showcase"));
            spawner.CollectCoins(this);
        }

        /// <param name="UIPos">UI坐标</param>
        public void FlyToUI(Vector3 UIPos)
        {
            // Physics is switched off so the tweens below fully control the position without
            // gravity or collisions pulling against them.
            myRigidbody.isKinematic = true;
            myRigidbody.useGravity = false;
            animator.speed = 3;

            // A 0.2 s hop to four times the current height comes first; all label and flight logic
            // runs only in its completion callback.
            transform.DOMoveY(transform.position.y * 4, 0.2f, false).onComplete = () =>
            {
                // The label shows valueCount divided by GoldGetFactor, but the full valueCount is
                // credited at the end. With a value of 100 and a factor of 2, two "+50" labels
                // appear.
                HugeNum addValue = valueCount / GlobalParameter.GoldGetFactor;
                Color textColor = MBSingleton<DataManager>.Instance.m_PanelConfig.m_CoinLabelColor;

                FloatingLabel.FloatingLabelConf floatingLabelConf = new FloatingLabel.FloatingLabelConf(
                    textColor,
                    "+" + addValue.ToString(),
                    25,
                    0);
                GameController.Instance.onCreateFloatingLabelFT.Emit(transform, floatingLabelConf);
                // With a factor above 1 a second label is shown 40 units higher after 0.15 s.
                if (GlobalParameter.GoldGetFactor > 1)
                {
                    floatingLabelConf.yOffset = 40;
                    DOVirtual.DelayedCall(0.15f, () =>
                    {
                        GameController.Instance.onCreateFloatingLabelFT.Emit(transform, floatingLabelConf);
                    });
                }

                // SetSpeedBased makes flySpeed a speed in units per second rather than a duration,
                // so longer flights take longer; the flight starts after a 0.3 s delay.
                transform.DOMove(spawner.GetUI2WorldPosition(UIPos), flySpeed, false)
                .SetEase(Ease.InOutSine)
                .SetDelay(0.3f)
                .SetSpeedBased(true)
                .onComplete = () =>
                {
                    // Pooling and deactivation happen before the chips are credited, and both the
                    // label refresh and AddChip use the undivided valueCount.
                    gameObject.Push(0f);  //换成缓存池
                    gameObject.SetActive(false);
                    GlobalEvent.RefreshGoldGetLabel.Emit(valueCount.ToString());
                    MBSingleton<UserController>.Instance.AddChip(valueCount);
                };
            };
        }
    }
}
