/*
 * Countdown is a handle over a CountdownEntity that holds all timer state; the handle itself keeps
 * only the name and mode. Instances come only from BuildRuntime or BuildClockTime, which fill in
 * the entity and pass the timer to CountdownSystem.StartNew. The static pause, resume and kill
 * methods forward straight to CountdownSystem. Instance setters return this for chaining and
 * change the entity only after Validate confirms it is alive; on a killed timer they log an error
 * and change nothing, while the read-only properties return neutral values.
 */
using System;
using System.Runtime.CompilerServices;
using DORLABEX.Logging;
using UnityEngine;

namespace DORLABEX.Util
{
    public class Countdown
    {
        private const string TAG = "CountdownSystem";

        /// <summary>
        /// Local wall-clock time, used as the start point of clock-mode timers.
        /// </summary>
        internal static DateTime clockTime => DateTime.Now;

        public readonly string name;
        public readonly bool clockMode;
        
        /// <summary>
        /// Accessible across the assembly; killed treats a null entity the same as a killed one.
        /// </summary>
        internal CountdownEntity _entity;

        /// <summary>
        /// Private, so every timer goes through a Build method and is registered when it is
        /// created.
        /// </summary>
        private Countdown(string name, bool clockMode)
        {
            this.name = name;
            this.clockMode = clockMode;
            _entity = new CountdownEntity(name);
        }

        /// <summary>
        /// 生成一个Runtime计时器
        /// 该计时器仅在运行时有效，即只能响应当前的游戏进程中的时间变化，
        /// 即时计时器还需要1秒钟才能触发，但游戏退出后如果保存数据，该计时器实际剩余计时时间还是1秒钟（即什么也没发生）
        /// </summary>
        public static Countdown BuildRuntime(string name, float duration, Action<Countdown> onComplete, string tag = null)
        {
            // The nested initializer sets members on the entity the constructor just created
            // rather than replacing it. _clockMode has to agree with the clockMode passed to the
            // constructor.
            var countdown = new Countdown(name, false)
            {
                _entity =
                {
                    _clockMode  = false,
                    _tag        = tag,
                    _duration   = duration,
                    _onComplete = onComplete
                }
            };

            CountdownSystem.StartNew(countdown);
            return countdown;
        }
        
        /// <summary>
        /// 生成一个ClockTime计时器
        /// 该计时器根据Unity时间来计算，包含了启动后软件的停止时间
        /// 如果启动时剩余1秒，游戏后台文件退出时剩余了0.5秒；当游戏重新开启后再过0.5秒就会多次 OnProgress 然后调用 OnComplete
        /// </summary>
        public static Countdown BuildClockTime(string name, float duration, Action<Countdown> onComplete, string tag = null)
        {
            // Captures the start time here, before StartNew; SetStartClockTime can still move it
            // until the entity is marked started.
            var countdown = new Countdown(name, true)
            {
                _entity =
                {
                    _clockMode          = true,
                    _tag                = tag,
                    _duration           = duration,
                    _onComplete         = onComplete,
                    _startClockTime     = clockTime,
                }
            };

            CountdownSystem.StartNew(countdown);
            return countdown;
        }

        /// <summary>
        /// 暂停所有Countdown
        /// </summary>
        public static void PauseAll()
        {
            CountdownSystem.PauseAll();
        }

        public static void PauseAll(Predicate<Countdown> match)
        {
            CountdownSystem.PauseAll(match);
        }
        
        /// <summary>
        /// 恢复所有Countdown
        /// </summary>
        public static void ResumeAll()
        {
            CountdownSystem.ResumeAll();
        }
        
        /// <summary>
        /// 恢复所有Countdown
        /// </summary>
        public static void ResumeAll(Predicate<Countdown> match)
        {
            CountdownSystem.ResumeAll(match);
        }

        public static void KillByName(string name)
        {
            CountdownSystem.KillByName(name);
        }
        
        public static void KillByTag(string tag)
        {
            CountdownSystem.KillByTag(tag);
        }
        
        public static void KillAll(Predicate<Countdown> match)
        {
            CountdownSystem.KillAll(match);
        }
        
        public static void KillAll()
        {
            CountdownSystem.KillAll();
        }

        public static float globalTimeScale { get; set; } = 1;

        /// <summary>
        /// 所有计时器是否暂停计时中
        /// </summary>
        public static bool allPaused { get; set; }

        /// <summary>
        /// 计时器是否已经被杀死
        /// </summary>
        public bool killed => _entity == null || _entity._killed;

        /// <summary>
        /// 计时器是否开始计时
        /// </summary>
        public bool started => !killed && _entity._started;

        /// <summary>
        /// 计时器是否处于暂停计时状态中
        /// </summary>
        public bool paused => !killed && _entity._paused;

        /// <summary>
        /// 计时器计时时间
        /// </summary>
        public float duration => killed? 0: _entity._duration; 
        
        /// <summary>
        /// 计时器延长与缩短后的时间
        /// </summary>
        public float totalDuration => killed? 0: _entity._duration + _entity._extendedTime - _entity._shrinkedTime;
        
        /// <summary>
        /// 计时器流逝的时间
        /// </summary>
        public float elapsedTime => killed? 0: _entity._elapsed; 

        /// <summary>
        /// Killed timers report a scale of 1 rather than 0, unlike the duration properties.
        /// </summary>
        public float timeScale => killed? 1: _entity._timeScale;

        /// <summary>
        /// 设置计时器起始计时时间
        /// </summary>
        /// <param name="startTime">起始计时时间</param>
        /// <returns>计时器对象</returns>
        public Countdown SetStartClockTime(DateTime startTime)
        {
            if (Validate(this))
            {
                // Once the timer has started, the request is refused with an error and the old
                // start time is kept.
                if (!_entity._started)
                {
                    _entity._startClockTime = startTime;
                }
                else
                {
                    TLog.Error(TAG, "计时器已经开启，无法修改起始时间");
                }
            }

            return this;
        }
        /// <summary>
        /// 设置该计时器是否忽略Unity的计时速度
        /// 注意该方法不对 ClockTime 生效
        /// </summary>
        /// <param name="ignore">是否忽略Unity的计时器系统</param>
        /// <returns>计时器对象</returns>
        public Countdown SetIgnoreUnityTimeScale(bool ignore)
        {
            // Validate runs first, so a killed timer logs an error even in clock mode, while a
            // live clock-mode timer ignores the call silently.
            if (Validate(this) && !_entity._clockMode)
            {
                _entity._ignoreUnityTimeScale = ignore;
            }
            
            return this;
        }
        
        /// <summary>
        /// 设置该计时器是否忽略Utility中的计时器全局计时系数
        /// 注意该方法不对 ClockTime 生效
        /// </summary>
        /// <param name="ignore">是否忽略全局计时器系统</param>
        /// <returns>计时器对象</returns>
        public Countdown SetIgnoreGlobalTimeScale(bool ignore)
        {
            if (Validate(this) && !_entity._clockMode)
            {
                _entity._ignoreGlobalTimeScale = ignore;
            }
            
            return this;
        }

        /// <summary>
        /// 立即杀死此计时器；除此之外没有主动释放计时器的方法
        /// </summary>
        public Countdown Kill()
        {
            if (Validate(this))
            {
                // Only flags the entity; the handle keeps it, so every later call through this
                // handle is rejected by Validate.
                _entity._killed = true;
            }
            
            return this;
        }
        
        /// <summary>
        /// 设置计时器的总过时间
        /// </summary>
        /// <param name="newDuration">计时器总共过去的时间</param>
        public Countdown SetDuration(float newDuration)
        {
            if (Validate(this))
            {
                // Replaces the base duration without touching extensions or shrinks, so
                // totalDuration becomes newDuration + extended - shrunk.
                _entity._duration = newDuration;
            }
            
            return this;
        }

        /// <summary>
        /// 延长剩余时间
        /// </summary>
        /// <param name="time">要延长的时间，时间单位秒</param>
        /// <returns>计时器对象</returns>
        public Countdown Extend(float time)
        {
            if (Validate(this))
            {
                // Adds to the running total: duration 10 with Extend(3) and then Shrink(5) gives a
                // totalDuration of 8.
                _entity._extendedTime += time;
            }

            return this;
        }

        /// <summary>
        /// 设置延长后的时间
        /// </summary>
        /// <param name="time">延长后的时间，时间单位秒</param>
        /// <returns>计时器对象</returns>
        public Countdown ResetExtendedTime(float time)
        {
            if (Validate(this))
            {
                // Overwrites the running total: Extend(3), Extend(2), ResetExtendedTime(1) leaves
                // 1 second of extension, not 6.
                _entity._extendedTime = time;
            }
            
            return this;
        }

        public Countdown OnPulse(Action onPause, float interval)
        {
            Validate(this);
            return this;
        }
        
        public Countdown RemoveOnPulse(Action onPause)
        {
            Validate(this);
            return this;
        }
        
        public Countdown OnProgress(Action onProgress)
        {
            Validate(this);
            return this;
        }
        
        public Countdown RemoveOnProgress(Action onProgress)
        {
            Validate(this);
            return this;
        }
        
        public Countdown OnUpdate(Action onUpdate)
        {
            Validate(this);
            return this;
        }
        
        public Countdown RemoveOnUpdate(Action onUpdate)
        {
            Validate(this);
            return this;
        }

        /// <summary>
        /// 缩短剩余时间
        /// </summary>
        /// <param name="time">要缩短的时间，时间单位秒</param>
        /// <returns>计时器对象</returns>
        public Countdown Shrink(float time)
        {
            if (Validate(this))
            {
                // Shrinks accumulate separately from extensions and are subtracted in
                // totalDuration.
                _entity._shrinkedTime += time;
            }
            
            return this;
        }

        /// <summary>
        /// 设置计时器缩短后的时间
        /// </summary>
        /// <param name="time">计时器缩短后的时间，时间单位秒</param>
        /// <returns>计时器对象</returns>
        public Countdown ResetShrinkedTime(float time)
        {
            if (Validate(this))
            {
                // Replaces the accumulated shrink, in the same way ResetExtendedTime replaces the
                // extension.
                _entity._shrinkedTime = time;
            }
            
            return this;
        }

        /// <summary>
        /// CallerMemberName fills in the calling method's name, so the log reads for example
        /// "(Extend): ..." followed by the timer's name. Returns false for a null or killed entity.
        /// </summary>
        static bool Validate(Countdown countdown, [CallerMemberName] string callerMemberName = "")
        {
            if (countdown._entity == null || countdown._entity._killed)
            {
                TLog.Error(TAG, $"({callerMemberName}): Can not operate on a killed Countdown. [{countdown.name}]");
                return false;
            }

            return true;
        }
    }
}
