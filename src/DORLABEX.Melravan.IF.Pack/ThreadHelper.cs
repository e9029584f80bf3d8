/*
 * Lets code on any thread hand an action to the Unity main thread. QueueOnMainThread adds the
 * action to a locked queue, and a hidden, persistent Runner object empties that queue in each
 * Update. The runner is created before the first scene loads, which also records the main thread;
 * a queue call made on that thread creates a new runner if the old one was destroyed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace DORLABEX.Threading
{
	/// <summary>
	/// 把（SDK回调等）任意线程的操作排到主线程的下一帧执行
	/// </summary>
	public static class ThreadHelper
	{
		private static readonly Queue<Action> _queue = new Queue<Action>();
		private static Thread _mainThread;
		private static Runner _runner;

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		private static void OnUnityStartup()
		{
			_mainThread = Thread.CurrentThread;
			_runner = new GameObject("<<ThreadHelper>>").AddComponent<Runner>();
			UnityEngine.Object.DontDestroyOnLoad(_runner.gameObject);
		}

		public static void QueueOnMainThread(Action action)
		{
			lock (_queue)
			{
				_queue.Enqueue(action);
			}

			if ((_mainThread == null || _mainThread == Thread.CurrentThread) && _runner == null)
			{
				_runner = new GameObject("<<ThreadHelper>>").AddComponent<Runner>();
				UnityEngine.Object.DontDestroyOnLoad(_runner.gameObject);
			}
		}

		private sealed class Runner : MonoBehaviour
		{
			private void Update()
			{
				while (true)
				{
					Action action;
					lock (_queue)
					{
						if (_queue.Count == 0)
						{
							return;
						}
						action = _queue.Dequeue();
					}
					// Runs outside the lock so an action can queue more work; that work runs in
					// this same loop.
					action();
				}
			}
		}
	}
}
