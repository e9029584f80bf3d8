/*
 * Counts down from a maximum time in Update while started. It publishes (remaining, max) through
 * GameController.Instance.onGameCD on every running frame and on SetMaxTime, SetCurrentTime, Stop
 * and Pause. Call SetMaxTime before begin, because begin does not reset the remaining time. On
 * reaching zero the timer stops itself and runs the callback given to begin.
 */
using JalriDor.Controllers;
using UnityEngine;

namespace JalriDor.Games
{
    public class CDTimer : MonoBehaviour
    {
        private float maxTime;
        private float currentTime;

        private bool isStart;


        System.Action onFinish;

        void Update()
        {
            if (!isStart)
                return;

            // Finish is detected on the frame after the time passes zero: with 0.01 left and a
            // 0.016 frame, -0.006 is published, then the next frame clamps to 0 and finishes.
            if (currentTime > 0)
            {
                currentTime -= Time.deltaTime;
            }
            else
            {
                isStart = false;
                currentTime = 0;
                // isStart is already false here, so the callback runs once per begin.
                onFinish?.Invoke();
            }

            GameController.Instance.onGameCD.Emit(currentTime, maxTime);
        }

        /// <summary>
        /// 设置cd时间
        /// </summary>
        public void SetMaxTime(float maxTime)
        {
            this.maxTime = maxTime;
            currentTime = maxTime;
            GameController.Instance.onGameCD.Emit(currentTime, maxTime);
        }


        /// <summary>
        /// Adds to the remaining time rather than replacing it, clamped to 0..maxTime: with max 60
        /// and 50 left, +20 gives 60 and -55 gives 0. Reaching 0 this way finishes only if the
        /// timer is running.
        /// </summary>
        public void SetCurrentTime(float time)
        {
            currentTime += time;
            currentTime = Mathf.Clamp(currentTime, 0, maxTime);
            GameController.Instance.onGameCD.Emit(currentTime, maxTime);
        }


        /// <summary>
        /// 开始倒计时
        /// </summary>
        public void begin(System.Action onFinish = null)
        {
            this.onFinish = onFinish;
            isStart = true;
        }

        /// <summary>
        /// 停止倒计时
        /// </summary>
        public void Stop()
        {
            // Clearing the callback means a later Continue can still run to zero but calls
            // nothing; Pause keeps the callback.
            onFinish = null;
            isStart = false;
            GameController.Instance.onGameCD.Emit(currentTime, maxTime);
        }

        /// <summary>
        /// 暂停倒计时
        /// </summary>
        public void Pause()
        {
            isStart = false;
            GameController.Instance.onGameCD.Emit(currentTime, maxTime);
        }
        public void Continue()
        {
            isStart = true;
        }

        /// <summary>
        /// 获取剩余时间
        /// </summary>
        public float GetTimeLeft()
        {
            return currentTime;
        }

        /// <summary>
        /// Elapsed time: max 60 with 45 left gives 15.
        /// </summary>
        public float GetTimeCost()
        {
            return maxTime - currentTime;
        }
    }
}
