/*
 * Bulk scheduler operations selected by a predicate. Unscheduling removes matching pending entries
 * outright but only flags active ones as killed. Pause and resume set the paused flag on matching
 * entries in both lists and skip killed ones.
 */
using System;

namespace DORLABEX.Util {
	public partial class ScheduleSystem {
		void UnscheduleAllImpl(Predicate<Scheduler> match) {
			_pendings.RemoveAll(match);
			_scheds.ForEach((s) => {
				if (!s._sched._killed && match(s)) {
					s._sched._killed = true;
				}
			});
		}

		void PauseAllImpl(Predicate<Scheduler> match) {
			_pendings.ForEach((s) => SetPaused(s, match, true));
			_scheds.ForEach((s) => SetPaused(s, match, true));
		}

		void ResumeAllImpl(Predicate<Scheduler> match) {
			_pendings.ForEach((s) => SetPaused(s, match, false));
			_scheds.ForEach((s) => SetPaused(s, match, false));
		}

		static void SetPaused(Scheduler s, Predicate<Scheduler> match, bool paused) {
			if (!s._sched._killed && match(s)) {
				s._sched._paused = paused;
			}
		}
	}
}
