/*
 * Runs one-shot and repeating timers. Scheduler is the handle callers build and configure by
 * chaining, Sched holds its mutable state, and the ScheduleSystem singleton advances every handle
 * from Update. Build queues the handle at once in the pending list. The next Update moves it to
 * the active list and, as a first step, marks it started. Later passes invoke _onComplete after
 * _delay and then after each _interval until the repeat count is reached. Kill, pause and resume
 * only set flags. Update removes killed entries, passes each one to _onKill and detaches its
 * Sched, after which the handle reports killed and refuses further calls.
 */
using DORLABEX.Logging;
using System;
using System.Collections.Generic;

namespace DORLABEX.Util {
	/// <summary>
	/// Per-timer state that is shared between a Scheduler handle and the ScheduleSystem that
	/// advances it.
	/// </summary>
	public class Sched {
		internal readonly string _name;

		public float _timeScale = 1;
		public bool _paused;
		public bool _started;
		public bool _autoStart = true;
		public bool _killed;
		public bool _pending;
		public bool _ignoreUnityTimeScale;
		public bool _ignoreGlobalTimeScale;

		internal string _tag;
		public float _interval;
		/// <summary>
		/// Number of callback invocations after which the timer kills itself; it is not consulted
		/// while _repeatForever is set.
		/// </summary>
		public int _repeat = 1;
		public bool _repeatForever;
		public float _delay;
		internal Action _onComplete;
		internal Action<Scheduler> _onKill;
		internal Action<Scheduler> _onStepComplete;

		/// <summary>
		/// Count of callback invocations made so far; 0 means the initial delay is still running.
		/// </summary>
		public int _step;

		public float _elapsed;

		internal Sched(string name) {
			_name = name;
		}

		/// <summary>
		/// Restores every field except the readonly _name to the values a newly constructed Sched
		/// has.
		/// </summary>
		internal void Reset() {
			_timeScale = 1;
			_paused = false;
			_started = false;
			_autoStart = true;
			_killed = false;
			_pending = false;
			_ignoreUnityTimeScale = false;
			_ignoreGlobalTimeScale = false;

			_onComplete = null;
			_onKill = null;
			_onStepComplete = null;

			_tag = null;
			_interval = 0;
			_repeat = 1;
			_repeatForever = false;
			_delay = 0;
			_step = 0;
			_elapsed = 0;
		}
	}

	public partial class ScheduleSystem: MBSingleton<ScheduleSystem> {
		private const string TAG = "ScheduleSystem";
		List<Scheduler> _scheds = new List<Scheduler>();
		List<Scheduler> _pendings = new List<Scheduler>();

		/// <summary>
		/// Active entries are added before pending ones; without an Instance nothing is added.
		/// </summary>
		internal static void GetScheds(List<Scheduler> target) {
			var schedulerSystem = Instance;
			if (null != schedulerSystem) {
				target.AddRange(schedulerSystem._scheds);
				target.AddRange(schedulerSystem._pendings);
			}
		}

		/// <summary>
		/// Like the other static entry points, this forwards to the singleton and does nothing when
		/// no Instance exists.
		/// </summary>
		internal static void Schedule(Scheduler scheduler) {
			var schedulerSystem = Instance;
			if (null != schedulerSystem) {
				schedulerSystem.ScheduleImpl(scheduler);
			}
		}

		internal static void KillByTag(string tag) {
			var schedulerSystem = Instance;
			if (null != schedulerSystem) {
				schedulerSystem.UnscheduleByTagImpl(tag);
			}
		}

		internal static void KillByName(string name) {
			var schedulerSystem = Instance;
			if (null != schedulerSystem) {
				schedulerSystem.UnscheduleByNameImpl(name);
			}
		}

		internal static void KillAll() {
			var schedulerSystem = Instance;
			if (null != schedulerSystem) {
				schedulerSystem.UnscheduleAllImpl();
			}
		}

		internal static void KillAll(Predicate<Scheduler> match) {
			var schedulerSystem = Instance;
			if (null != schedulerSystem) {
				schedulerSystem.UnscheduleAllImpl(match);
			}
		}

		internal static void PauseAll() {
			var schedulerSystem = Instance;
			if (null != schedulerSystem) {
				schedulerSystem.PauseAllImpl();
			}
		}

		internal static void PauseAll(Predicate<Scheduler> match) {
			var schedulerSystem = Instance;
			if (null != schedulerSystem) {
				schedulerSystem.PauseAllImpl(match);
			}
		}

		internal static void ResumeAll() {
			var schedulerSystem = Instance;
			if (null != schedulerSystem) {
				schedulerSystem.ResumeAllImpl();
			}
		}

		internal static void ResumeAll(Predicate<Scheduler> match) {
			var schedulerSystem = Instance;
			if (null != schedulerSystem) {
				schedulerSystem.ResumeAllImpl(match);
			}
		}

		/// <summary>
		/// Scheduling the same object twice is ignored without logging. A different object whose
		/// name is already pending, or active and not killed, is rejected with an error; this
		/// comparison uses == and so is case-sensitive.
		/// </summary>
		void ScheduleImpl(Scheduler scheduler) {
			if (_scheds.Contains(scheduler)) {
				return;
			}

			if (_pendings.Contains(scheduler)) {
				return;
			}

			var existing = _pendings.Find((schedItem) => schedItem._sched._name == scheduler.name);
			if (existing != null) {
				TLog.Error(TAG, "Scheduler already in pending list [" + scheduler.name + "]");
				return;
			}

			existing = _scheds.Find((schedItem) => {
				return schedItem._sched._name == scheduler.name && !schedItem.killed;
			});
			if (existing != null) {
				TLog.Error(TAG, "Scheduler already activated [" + scheduler.name + "]");
				TLog.Error(TAG, "");
				return;
			}

			scheduler._sched._pending = true;

			_pendings.Add(scheduler);
		}

		/// <summary>
		/// Pending matches are taken out of the list without being flagged killed, so _onKill never
		/// runs for them. Active matches are only flagged and leave the list on the next Update.
		/// Tag matching ignores case, and a null or empty tag does nothing.
		/// </summary>
		void UnscheduleByTagImpl(string tag) {
			if (!string.IsNullOrEmpty(tag)) {
				_pendings.RemoveAll((s) => {
					return string.Equals(tag, s._sched._tag, StringComparison.OrdinalIgnoreCase);
				});

				_scheds.ForEach((s) => {
					if (!s._sched._killed && string.Equals(tag, s._sched._tag, StringComparison.OrdinalIgnoreCase)) {
						s._sched._killed = true;
					}
				});
			}
		}

		/// <summary>
		/// Works like removal by tag, matching names while ignoring case; there is no guard on an
		/// empty name.
		/// </summary>
		void UnscheduleByNameImpl(string name) {
			_pendings.RemoveAll((s) => {
				return string.Equals(name, s._sched._name, StringComparison.OrdinalIgnoreCase);
			});

			_scheds.ForEach((s) => {
				if (!s._sched._killed && string.Equals(name, s._sched._name, StringComparison.OrdinalIgnoreCase)) {
					s._sched._killed = true;
				}
			});
		}

		/// <summary>
		/// Pending entries are discarded outright, and active ones are flagged for removal on the
		/// next Update.
		/// </summary>
		void UnscheduleAllImpl() {
			_pendings.Clear();
			_scheds.ForEach((s) => {
				if (!s._sched._killed) {
					s._sched._killed = true;
				}
			});
		}

		/// <summary>
		/// Pending entries are paused too, so a pause issued before the first Update still holds
		/// once they become active.
		/// </summary>
		void PauseAllImpl() {
			_pendings.ForEach((s) => {
				if (!s._sched._killed && !s._sched._paused) {
					s._sched._paused = true;
				}
			});

			_scheds.ForEach((s) => {
				if (!s._sched._killed && !s._sched._paused) {
					s._sched._paused = true;
				}
			});
		}

		void ResumeAllImpl() {
			_pendings.ForEach((s) => {
				if (!s._sched._killed && s._sched._paused) {
					s._sched._paused = false;
				}
			});

			_scheds.ForEach((s) => {
				if (!s._sched._killed && s._sched._paused) {
					s._sched._paused = false;
				}
			});
		}

		void Update() {
			// Entries are appended in reverse, and the backward walk below then visits them in the
			// order they were scheduled, before older entries.
			if (_pendings.Count > 0) {
				for(int i = _pendings.Count - 1; i >= 0; i--) {
					_pendings[i]._sched._pending = false;
					_scheds.Add(_pendings[i]);
				}

				_pendings.Clear();
			}

			// deltaTime already includes Unity's timeScale, so ignoring that scale means using
			// unscaledDeltaTime instead.
			float delta = UnityEngine.Time.deltaTime;
			float unscaledDelta = UnityEngine.Time.unscaledDeltaTime;

			// Walking backwards lets RemoveAt(i) run without skipping entries; allPaused halts the
			// whole pass, removals included.
			for (int i = _scheds.Count - 1; i >= 0 && !Scheduler.allPaused; i--) {
				var sched = _scheds[i]._sched;
				// Paused entries are skipped unless they are also killed, in which case they fall
				// through to removal.
				if (sched._paused && !sched._killed) {
					continue;
				}

				if (sched._started && !sched._killed) {
					// 计算自己经过的时间
					float scale = sched._timeScale * (sched._ignoreGlobalTimeScale ? 1 : Scheduler.globalTimeScale);
					// For example _timeScale 2 and globalTimeScale 0.5 give a scale of 1, so a
					// 0.016 delta adds 0.016.
					if (sched._ignoreUnityTimeScale) {
						sched._elapsed += unscaledDelta * scale;
					} else {
						sched._elapsed += delta * scale;
					}

					// Step 0 waits for _delay, and later steps wait for _interval. With delay 1,
					// interval 2 and repeat 3 the callback fires at 1, 3 and 5, then the timer is
					// killed. Because the check comes after the step count is raised, a repeat of
					// 0 still fires once.
					if(sched._step <= 0) {
						if (sched._elapsed >= sched._delay) {
							sched._step = 1;
							// Callback exceptions are logged and the timer keeps running.
							try {
								sched._onComplete.Invoke();
							} catch(Exception ex) {
								TLog.Exception(TAG, ex);
							}

							if (!sched._repeatForever && sched._step >= sched._repeat) {
								// 完成了
								sched._killed = true;
							} else {
								// Subtracting instead of zeroing carries any overshoot into the
								// next wait; at most one invocation happens per frame, even if
								// _elapsed covers several intervals.
								sched._elapsed -= sched._delay;
							}
						}
					} else {
						if (sched._elapsed >= sched._interval) {
							sched._step++;

							try {
								sched._onComplete.Invoke();
							} catch (Exception ex) {
								TLog.Exception(TAG, ex);
							}

							if (!sched._repeatForever && sched._step >= sched._repeat) {
								// 完成了
								sched._killed = true;
							} else {
								sched._elapsed -= sched._interval;
							}
						}
					}
				} else if(sched._autoStart) {
					sched._started = true;
				}

				// _onKill gets the handle while its Sched is still attached. After _sched is
				// nulled, killed is true and every getter returns its default.
				if (sched._killed) {
					var removedScheduler = _scheds[i];
					_scheds.RemoveAt(i);
					if (sched._onKill != null) {
						try {
							sched._onKill.Invoke(removedScheduler);
						} catch (Exception ex) {
							TLog.Exception(TAG, ex);
						}
					}

					// recycle scheduler
					removedScheduler._sched = null;
				}
			}
		}

	}

	/// <summary>
	/// Scheduler 负责自身运行状态
	/// </summary>
	public class Scheduler {
		private const string TAG = "ScheduleSystem";
		/// <summary>
		/// When true, ScheduleSystem.Update skips every timer, including removal of killed ones.
		/// </summary>
		public static bool allPaused { get; set; }
		/// <summary>
		/// Multiplies the elapsed time of every timer not set to ignore it.
		/// </summary>
		public static float globalTimeScale { get; set; } = 1.0f;
		
		internal Sched _sched;

		/// <summary>
		/// True both when the timer is flagged and after removal has detached _sched, so the other
		/// getters check this before they dereference it.
		/// </summary>
		public bool killed { 
			get {
				return _sched == null || _sched._killed;
			}
		}

		public bool started { 
			get {
				return !killed && _sched._started;
			} 
		}

		public bool paused { get {
				return !killed && _sched._paused;
			} }

        /// <summary>
        /// Returns 1 for a killed or detached handle.
        /// </summary>
        public float timeScale {
			get {
				if (killed) {
					return 1;
				}
				return _sched._timeScale;
			}
		}

		public bool ignUnityTimeScale {
			get {
				if (killed) {
					return false;
				}

				return _sched._ignoreUnityTimeScale;
			}
		}

		public bool ignGlobalTimeScale {
			get {
				if (killed) {
					return false;
				}

				return _sched._ignoreGlobalTimeScale;
			}
		}

		public readonly string name;

		private Scheduler(string name) {
			this.name = name;
			_sched = new Sched(name);
		}

		/// <summary>
		/// 延迟后执行一次
		/// </summary>
		public static Scheduler Build(string name, Action onComplete, float delay, string tag = null) {
			var schedule = new Scheduler(name);
			schedule._sched._onComplete = onComplete;
			schedule._sched._tag = tag;
			schedule._sched._delay = delay;
			schedule._sched._repeat = 1;
			schedule._sched._repeatForever = false;
			ScheduleSystem.Schedule(schedule);
			return schedule;
		}

		/// <summary>
		/// A negative repeat runs forever. Otherwise the callback fires once after delay and then
		/// every interval, repeat times in total.
		/// </summary>
		public static Scheduler Build(string name, Action onComplete, float interval, int repeat, float delay, string tag = null) {
			var schedule = new Scheduler(name);
			schedule._sched._onComplete = onComplete;
			schedule._sched._tag = tag;
			schedule._sched._interval = interval;
			schedule._sched._repeat = repeat;
			schedule._sched._repeatForever = repeat < 0;
			schedule._sched._delay = delay;
			ScheduleSystem.Schedule(schedule);
			return schedule;
		}

		/// <summary>
		/// Needed only when auto-start is off; otherwise the first Update pass sets _started.
		/// </summary>
		public Scheduler Start() {
			if (Validate(this)) {
				if (!_sched._started) {
					_sched._started = true;
				}
			}

			return this;
		}

		/// <summary>
		/// Only takes effect before the timer has started, because a started timer never checks
		/// _autoStart again.
		/// </summary>
		public Scheduler SetAutoStart(bool autoStart) {
			if (Validate(this)) {
				if (!_sched._started) {
					_sched._autoStart = autoStart;
				} else {
					TLog.Error(TAG, "Can't set AutoStart, scheduler is started. [" + name + "]");
				}
			}
			return this;
		}

		/// <summary>
		/// Only sets the flag. Removal and _onKill happen on the next Update pass that is not
		/// halted by allPaused.
		/// </summary>
		public Scheduler Kill() {
			if (Validate(this)) {
				_sched._killed = true;
			}

			return this;
		}

		public Scheduler Pause() {
			if (Validate(this)) {
				_sched._paused = true;
			}

			return this;
		}

		public Scheduler Resume() {
			if (Validate(this)) {
				_sched._paused = false;
			}

			return this;
		}

		public Scheduler SetInterval(float interval) {
			if (Validate(this)) {
                _sched._interval = interval;
			}

			return this;
		}

		public Scheduler SetRepeat(int repeats) {
			if (Validate(this)) {
                _sched._repeat = repeats;
                _sched._repeatForever = repeats < 0;
            }

			return this;
		}

		public Scheduler SetIgnoreUnityTimeScale(bool ignore) {
			if (Validate(this)){
                _sched._ignoreUnityTimeScale = ignore;
            }

			return this;
		}

		public Scheduler SetIgnoreGlobalTimeScale(bool ignore) {
			if (Validate(this)){
				_sched._ignoreGlobalTimeScale = ignore;
			}

			return this;
		}

		public Scheduler SetTimeScale(float timeScale) {
			if (Validate(this)) {
                _sched._timeScale = timeScale;
			}

			return this;
		}

		public static void KillByTag(string tag) {
			ScheduleSystem.KillByTag(tag);
		}

		public static void KillByName(string name) {
            ScheduleSystem.KillByName(name);	
		}

		public static void KillAll() {
			ScheduleSystem.KillAll();
		}

		public static void KillAll(Predicate<Scheduler> match) {
			ScheduleSystem.KillAll(match);
		}

		public static void PauseAll() {
            ScheduleSystem.PauseAll();
		}

		public static void PauseAll(Predicate<Scheduler> match) {
			ScheduleSystem.PauseAll(match);
		}

		public static void ResumeAll() {
			ScheduleSystem.ResumeAll();
		}

		public static void ResumeAll(Predicate<Scheduler> match) {
			ScheduleSystem.ResumeAll(match);
		}

		/// <summary>
		/// CallerMemberName supplies the public method's name, so the log shows which operation was
		/// refused.
		/// </summary>
		static bool Validate(Scheduler s, [System.Runtime.CompilerServices.CallerMemberName]string callerMemberName = "") {
			if (s.killed) {
				TLog.Error(TAG, "(" + callerMemberName + "): Can not operate on a killed scheduler. [" + s.name + "]");
				return false;
			}

			return true;
		}
	}
}
