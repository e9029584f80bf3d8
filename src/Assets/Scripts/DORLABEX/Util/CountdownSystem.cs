/*
 * Runs named countdowns that invoke a completion callback once their accumulated time reaches an
 * adjustable duration. Start requests go into a static pending list. At the start of each Update
 * that list is merged into the active list, and that same pass marks auto-start entries as
 * started, so time accrues from the following Update. Pause, resume and kill only set flags on
 * each entry's CountdownEntity, for pending and active entries alike. Update advances time, fires
 * callbacks and removes killed entries, and a removed Countdown is detached from its entity.
 */
using System;
using System.Collections.Generic;
using DORLABEX.Logging;

namespace DORLABEX.Util {
	class PulseListener {
		public float period;
		public Countdown countdown;
	}

	class UpdateListener {
		public Countdown countdown;
	}

	/// <summary>
	/// Holds the mutable state of one countdown; CountdownSystem reads and writes these fields
	/// directly on every Update.
	/// </summary>
	public class CountdownEntity {
		internal string _name;
		internal string _tag;
		internal bool _clockMode;
		internal bool _ignoreUnityTimeScale;
		internal bool _ignoreGlobalTimeScale;
		internal float _delay;
		internal DateTime _startClockTime;
		internal float _duration;
		/// <summary>
		/// Added to and subtracted from _duration on each Update, so changing either takes effect
		/// on the next frame.
		/// </summary>
		internal float _extendedTime;
		internal float _shrinkedTime;
		internal float _timeScale = 1;
		internal bool _paused;
		internal bool _started;
		internal bool _autoStart = true;
		internal bool _killed;

		internal float _elapsed;
		internal bool _pending;

		internal Action<Countdown> _onComplete;
		internal Action<Countdown> _onKilled;

		internal CountdownEntity(string name) {
			_name = name;
		}

		internal void Reset() {
		}
	}

	public class CountdownSystem : MBSingleton<CountdownSystem> {
		private const string TAG = "CountdownSystem";
		static List<Countdown> _countdowns = new List<Countdown>();
		static List<Countdown> _pendings = new List<Countdown>();
		static List<PulseListener> _pulse = new List<PulseListener>();
		static List<UpdateListener> _update = new List<UpdateListener>();
		#region countdown
		/// <summary>
		/// Pending entries are added before active ones, so countdowns not yet merged come first in
		/// the result.
		/// </summary>
		internal static void GetCountdowns(List<Countdown> result) {
			result.AddRange(_pendings);
			result.AddRange(_countdowns);
		}

		/// <summary>
		/// Queues only while _shuttingDown is false and an Instance exists; otherwise the request
		/// is dropped without logging.
		/// </summary>
		internal static void StartNew(Countdown newCd) {
			if (!_shuttingDown) {
				var countdownSystem = Instance;
				if (countdownSystem != null) {
					countdownSystem.StartNewImpl(newCd);
				}
			}
		}

		internal static void KillByName(string name) {
			var countdownSystem = Instance;
			if (countdownSystem != null) {
				countdownSystem.KillByNameImpl(name);
			}
		}

		/// <summary>
		/// Names must be unique. A pending entry with the same name blocks the request whatever its
		/// state, while an active one blocks it only until it is killed.
		/// </summary>
		void StartNewImpl(Countdown newCd) {
            var existing = _pendings.Find((cdItem) => cdItem._entity._name == newCd.name);
			if (existing != null) {
				TLog.Error(TAG, "Countdown exists in pending list [" + newCd.name + "]");
				return;
			}

			existing = _countdowns.Find((cdItem) => {
				return cdItem._entity._name == newCd.name && !cdItem.killed;
			});
			if (existing != null) {
				TLog.Error(TAG, "Countdown already activated [" + newCd.name + "]");
				return;
			}

			newCd._entity._pending = true;

			_pendings.Add(newCd);
		}

		void KillByNameImpl(string name) {
			KillAll((cd) => cd.name == name);
		}

		internal static void PauseAll() {
			PauseAll((cd) => true);
		}

		internal static void PauseAll(Predicate<Countdown> match) {
			ForEachAlive(match, (ent) => ent._paused = true);
		}

		internal static void ResumeAll() {
			ResumeAll((cd) => true);
		}

		internal static void ResumeAll(Predicate<Countdown> match) {
			ForEachAlive(match, (ent) => ent._paused = false);
		}

		internal static void KillByTag(string tag) {
			// A null or empty tag is ignored, because comparing with null would otherwise match
			// every untagged countdown.
			if (!string.IsNullOrEmpty(tag)) {
				KillAll((cd) => cd._entity._tag == tag);
			}
		}

		internal static void KillAll() {
			KillAll((cd) => true);
		}

		internal static void KillAll(Predicate<Countdown> match) {
			ForEachAlive(match, (ent) => ent._killed = true);
		}

		// 对未被杀死且匹配的计时器（含待加入的）执行操作
		static void ForEachAlive(Predicate<Countdown> match, Action<CountdownEntity> action) {
			// Pending entries are flagged too, so a kill issued before the merge still removes
			// them on the next Update.
			foreach (var cd in _pendings) {
				if (!cd.killed && match(cd)) {
					action(cd._entity);
				}
			}
			foreach (var cd in _countdowns) {
				if (!cd.killed && match(cd)) {
					action(cd._entity);
				}
			}
		}

		void Update() {
			int pendingSize = _pendings.Count;
			if (pendingSize > 0) {
				for (int i = 0; i < pendingSize; i++) {
					_pendings[i]._entity._pending = false;
					_countdowns.Add(_pendings[i]);
				}

				_pendings.Clear();
			}

			var delta = UnityEngine.Time.unscaledDeltaTime;
			var unityTimeScale = UnityEngine.Time.timeScale;

			// Walking backwards keeps RemoveAt(i) from shifting entries not yet visited; allPaused
			// stops the whole pass, removals included.
			for (int i = _countdowns.Count - 1; i >= 0 && !Countdown.allPaused; i--) {
				var cd = _countdowns[i];
				var ent = cd._entity;

				// Paused entries are skipped, but a paused entry that is also killed falls through
				// and is removed.
				if (ent._paused && !ent._killed) {
					continue;
				}

				if (ent._started && !ent._killed) {
					// Clock mode adds raw unscaled time; otherwise delta is multiplied by the
					// scales not ignored, e.g. 0.02 × timeScale 0.5 × global 2 = 0.02.
					if (ent._clockMode) {
						ent._elapsed += delta;
					} else {
						float scale = delta;
						if (!ent._ignoreUnityTimeScale) {
							scale *= unityTimeScale;
						}
						if (!ent._ignoreGlobalTimeScale) {
							scale *= Countdown.globalTimeScale;
						}

						ent._elapsed += scale;
					}

					// For example _duration 5, _extendedTime 2 and _shrinkedTime 1 give 6, so the
					// callback fires once _elapsed reaches 6.
					var duration = ent._duration;
					if (ent._extendedTime != 0) {
						duration += ent._extendedTime;
					}

					if (ent._shrinkedTime != 0) {
						duration -= ent._shrinkedTime;
					}

					if (ent._elapsed >= duration) {
						// The entry is killed whether or not the callback throws, so a failing
						// callback is not retried every frame.
						try {
							ent._onComplete.Invoke(cd);
							ent._killed = true;
						} catch (Exception ex) {
							ent._killed = true;
							TLog.Exception(TAG, ex);
						}
					}
				} else if (ent._autoStart) {
					ent._started = true;
				}

				if (ent._killed) {
					_countdowns.RemoveAt(i);
					// recycle
					cd._entity = null;
				}
			}
		}

		#endregion
	}
}
