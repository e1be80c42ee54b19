/*
 * Runs work on named background threads and hands results back to the main thread: actions queued
 * with QueueOnMainThread run when the main loop calls Update.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ObdaZa
{
	/// <summary>
	/// Runs work on named threads and queues actions for the main thread: each thread is recorded
	/// under its name and removes its own entry when its work ends, and Update runs the queued
	/// actions in the order they were added.
	/// </summary>
	public static class ThreadsHelper
	{
		/// <summary>
		/// One entry per name: a second thread started under a running name overwrites the entry,
		/// so DestroyThread reaches only the newest.
		/// </summary>
		private static readonly Dictionary<string, Thread> threads = new Dictionary<string, Thread> ();
		private static readonly List<Action> queue = new List<Action> ();

		public static void StartThread (string name, Action<object> work, object param)
		{
			Start (name, () => work (param), true);
		}

		public static void StartThread (string name, Action work, bool isBackground)
		{
			Start (name, work, isBackground);
		}

		private static void Start (string name, Action work, bool isBackground)
		{
			Thread thread = new Thread (() => {
				try {
					work ();
				} catch (ThreadAbortException) {
				} catch (Exception e) {
					UnityEngine.Debug.LogException (e);
				} finally {
					lock (threads) {
						Thread current;
						// The identity check stops a finished older thread from removing the entry
						// of a newer one with the same name.
						if (threads.TryGetValue (name, out current) && current == Thread.CurrentThread) {
							threads.Remove (name);
						}
					}
				}
			});
			thread.IsBackground = isBackground;
			thread.Name = name;
			lock (threads) {
				threads [name] = thread;
			}
			thread.Start ();
		}

		public static void DestroyThread (string name)
		{
			Thread thread;
			lock (threads) {
				if (!threads.TryGetValue (name, out thread)) {
					return;
				}
				threads.Remove (name);
			}
			if (thread.IsAlive) {
				thread.Abort ();
			}
		}

		public static void QueueOnMainThread (Action action)
		{
			lock (queue) {
				queue.Add (action);
			}
		}

		public static void Update ()
		{
			Action[] actions;
			// Copying and clearing under the lock lets the actions run without holding it; an
			// action queued meanwhile runs on the next Update.
			lock (queue) {
				actions = queue.ToArray ();
				queue.Clear ();
			}
			foreach (Action action in actions) {
				action ();
			}
		}
	}
}
