/*
 * Shows an IMGUI window that lists the schedulers held by ScheduleSystem, with a fixed header row
 * and a scrollable body where each row can pause or kill its scheduler. OnEnable sizes the window
 * and builds the views. The body takes its scheduler list once at that point, so schedulers added
 * later appear only after the component is enabled again. OnGUI redraws the window on every GUI
 * event through DrawWindow, which draws the header and then the body.
 */
using DORLABEX.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DORLABEX.Util {
	/// <summary>
	/// 准备重写
	/// </summary>
	[Obsolete("准备重写")]
	public class SchedulerDebugger : MonoBehaviour {
		List<Sched> _schedulers = new List<Sched>();

		Rect _winRect;

		HeaderView _headerView;
		TableBodyView _bodyView;

		void OnEnable() {
			RebuildViews();

		}

		void OnDisable() {

		}

		void OnGUI() {
			_winRect = GUI.Window(1, _winRect, DrawWindow, "Scheduler Debugger");
		}

		void RebuildViews() {
			// The window covers 98% × 82% of the screen and is centred; on 1920×1080 it is
			// 1882×886 at (19, 97).
			_winRect.width = Mathf.CeilToInt(Screen.width*0.98f);
			_winRect.height = Mathf.CeilToInt(Screen.height*0.82f);
			_winRect.x = Mathf.CeilToInt((Screen.width - _winRect.width)/2);
			_winRect.y = Mathf.CeilToInt((Screen.height - _winRect.height)/2);

			RebuildHeader();
			RebuildTableView();
		}

		struct HeaderItem {
			public string title;
			public float width;
			public HeaderItem(string title, float width) {
				this.title = title;
				this.width = width;
			}
		}

		/// <summary>
		/// Built only once, as seven columns in a band 58 high that spans the window width at build
		/// time.
		/// </summary>
		void RebuildHeader() {
			if (_headerView == null) {

				_headerView = new HeaderView();
				_headerView.headerItems = new HeaderItemView[] {
					new HeaderItemView("Name", new Rect()),
					new HeaderItemView("Delay", new Rect()),
					new HeaderItemView("Interval", new Rect()),
					new HeaderItemView("Repeat", new Rect()),
					new HeaderItemView("State", new Rect()),
					new HeaderItemView("Pause", new Rect()),
					new HeaderItemView("Kill", new Rect()),
				};

				_headerView.rect = new Rect(0, 0, _winRect.width, 58);
				_headerView.InitView(this);
			}
		}

		/// <summary>
		/// Runs on every enable: the body sits 6 below the header, fills the rest of the window,
		/// and takes a new snapshot of the schedulers.
		/// </summary>
		void RebuildTableView() {
			if(_bodyView == null) {
				_bodyView = new TableBodyView();
			}

			_bodyView.rect.x = 0;
			_bodyView.rect.y = _headerView.rect.height + 6;
			_bodyView.rect.width = _headerView.rect.width;
			_bodyView.rect.height = _winRect.height - _headerView.rect.height - 6;
			_bodyView.InitView(this);
		}

		void DrawWindow(int winID) {
			if(_headerView != null) {
				_headerView.Draw();
			}

			if(_bodyView != null) {
				_bodyView.Draw();
			}
		}

		class View {
			public Rect rect;

			public virtual void InitView(SchedulerDebugger debugger) {

			}

			public virtual void Draw() {

			}
		}

		class HeaderView: View {
			public HeaderItemView[] headerItems;

			public override void InitView(SchedulerDebugger debugger) {
				if (headerItems?.Length > 0) {
					// Columns share the width equally, e.g. 1882 / 7 ≈ 268.9 each, with column i
					// starting at i × width.
					float width = rect.width / headerItems.Length;

					for (int i = 0; i < headerItems.Length; i++) {
						var headerItem = headerItems[i];
						// HeaderItemView is a class, so these writes to its rect field persist in
						// the array.
						headerItem.rect.width = width;
						headerItem.rect.height = rect.height;

						headerItem.rect.x = i * width;
						headerItem.rect.y = 0;
					}
				}
			}

			public override void Draw() {
				if (headerItems?.Length > 0) {
					GUIStyle style = new GUIStyle();
					style.wordWrap = true;
					style.fontStyle = FontStyle.Bold;
					style.alignment = TextAnchor.MiddleLeft;
					style.normal.textColor = Color.white;

					for (int i = 0; i < headerItems.Length; i++) {
						var headerItem = headerItems[i];
						GUI.Label(headerItem.rect, headerItem.title, style);
					}
				}
			}
		}

		class HeaderItemView: View{
			public string title;

			public HeaderItemView(string title, Rect rect) {
				this.title = title;
				this.rect = rect;
			}

			public override void Draw() {
			}
		}

		class TableBodyView : View {
			List<SchedItemView> _schedItems;
			public Vector2 scrollPosition;

			public override void InitView(SchedulerDebugger debugger) {
				List<Scheduler> schedulers = new List<Scheduler>();
				ScheduleSystem.GetScheds(schedulers);
				_schedItems = new List<SchedItemView>(schedulers.Count);
				foreach(var s in schedulers) {
					SchedItemView itemView = new SchedItemView();
					itemView.sched = s;
					_schedItems.Add(itemView);
				}

				Debug.Log(string.Format("scheds = {0}", schedulers.Count));
			}

			public override void Draw() {
				int count = _schedItems.Count;
				// Called inside the window function, so rect is in window-local coordinates.
				GUILayout.BeginArea(rect);
				scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, false,
					GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
				for (int i = 0; i < count; i++) {
					_schedItems[i].Draw();
				}
				GUILayout.EndScrollView();
				GUILayout.EndArea();
			}
		}

		class SchedItemView : View {
			public Sched data;
			public bool isPending;
			public bool expanded;
			public Scheduler sched;

			public override void Draw() {
				GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true));
				GUILayout.Label(sched.name);

				// A killed handle exposes no state, so the six data columns show placeholders.
				if (sched.killed) {
					GUILayout.Label("--");
					GUILayout.Label("--");
					GUILayout.Label("--");
					GUILayout.Label("Killed");
					GUILayout.Label("--");
					GUILayout.Label("--");
				} else {
					var inner = sched._sched;

					GUILayout.Label(string.Format("{0}", inner._delay));
					GUILayout.Label(string.Format("{0}", inner._interval));
					GUILayout.Label(string.Format("{0}", inner._repeat));
					GUILayout.Label("Normal");
					// The toggle writes _paused directly, without going through Validate.
					inner._paused = GUILayout.Toggle(inner._paused, string.Empty);
					// Kill only sets the flag, which makes killed true at once, so the row shows
					// Killed on the next draw.
					if (GUILayout.Button("Kill")) {
						sched.Kill();
					}
				}

				GUILayout.EndHorizontal();
			}
		}
	}
}
