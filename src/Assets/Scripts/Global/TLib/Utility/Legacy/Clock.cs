/*
 * 这里提供了一个日历闹钟系统
 * 通过这个系统可以获取：
 * 游戏里的已过去的时间
 * 实现自定义时间的得跨天事件
 * 自定义的每天固定时间的闹钟功能
 */

using System;
using System.Collections;
using UnityEngine;

namespace DORLABEX.Util
{
    /// <summary>
    /// Singleton component that raises onCrossDays when the local day changes; nothing is scheduled
    /// until Initialize is called.
    /// </summary>
    [Obsolete("旧版遗留代码")]
    public class Clock : MBSingleton<Clock>
    {
        protected const string      TAG = "Clock";
        
        protected bool              _initialized;
        protected bool              _paused;

        protected Coroutine      _crossDayTimer;

        public delegate void CrossDaysEvent(DateTime now);
        public delegate void AlarmEvent(DateTime now, DateTime alarmStartTime);
        /// <summary>
        /// Starts with an empty handler, so the event can be invoked without a null check.
        /// </summary>
        public event CrossDaysEvent onCrossDays = (DateTime now)=>
        {
        };

        public void OnAppPause(bool pauseStatus)
        {
            if (!_initialized)
                return;
            
            // Pauses that arrive before Initialize are ignored; a resume after a recorded pause
            // reschedules the alarm from the current time.
            if (pauseStatus)
            {
                _paused = true;
            }
            else
            {
                if (_paused)
                {
                    _paused = false;
                    
                    OnAppResume();
                }
            }
        }

        public void OnAppQuit()
        {
            
        }

        void OnAppResume()
        {
            StartCrossDayAlarm();
        }

        void StartCrossDayAlarm()
        {
            // 保证一次只有一个 CrossDay 闹钟
            StopCrossDayAlerm();
            
            var now = TimeUtil.Now();
            var nextDay = TimeUtil.NextDay(now);
            // The cast truncates this to whole seconds, so the first wait can end slightly early.
            // The loop in CrossDayCoroutine then polls once per second until the day matches
            // nextDay.
            var secs = (nextDay - now).TotalSeconds;
            
            // 主动生成一个倒计时Coroutine
            _crossDayTimer =  StartCoroutine(CrossDayCoroutine((long)secs, nextDay));
        }

        void StopCrossDayAlerm()
        {
            if (_crossDayTimer != null)
            {
                StopCoroutine(_crossDayTimer);
                _crossDayTimer = null;
            }
        }

        IEnumerator CrossDayCoroutine(float delay, DateTime nextDay)
        {
            yield return new WaitForSecondsRealtime(delay);

            var oneMoreSec = new WaitForSecondsRealtime(1);

            while (!TimeUtil.IsSameDay(TimeUtil.Now(), nextDay))
            {
                yield return oneMoreSec;
            }
            
            StopCoroutine(_crossDayTimer);
            _crossDayTimer = null;
            
            // 执行注册的午夜闹钟
            onCrossDays(TimeUtil.Now());

            // 排下一次跨天闹钟
            StartCrossDayAlarm();
        }
        
        public void Initialize()
        {
            if (_initialized)
                return;
            
            _initialized = true;
            
            // Repeat calls return early, so only one chain of day-change alarms is started.
            StartCrossDayAlarm();
        }
    }
}
