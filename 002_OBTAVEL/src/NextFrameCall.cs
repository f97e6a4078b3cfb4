// Queue of actions run on the main thread once a frame; Add may be called from any thread.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace OBTAVEL
{
	[AddComponentMenu("")]
	public class NextFrameCall : AgentObject<NextFrameCall>
	{
		static readonly object sync = new object();
		static List<Action> queue = new List<Action>();
		static List<Action> running = new List<Action>();
		static int main_thread = -1;

		public static void Add(Action action) {
			if (action == null)
				return;
			lock (sync) {
				queue.Add(action);
			}
			// The agent can only be made on the main thread (known after its first Update); a call
			// from another thread leaves it to the next main-thread call.
			if (main_thread == -1 || main_thread == Thread.CurrentThread.ManagedThreadId)
				CheckAgent();
		}

		void Update() {
			main_thread = Thread.CurrentThread.ManagedThreadId;
			lock (sync) {
				var swap = running;
				running = queue;
				queue = swap;
			}
			// Actions added while these run wait for the next frame.
			for (int i = 0; i < running.Count; i++) {
				try {
					running[i].Invoke();
				} catch (Exception e) {
					Utils.LogException(e, "NextFrameCall");
				}
			}
			running.Clear();
		}
	}
}
