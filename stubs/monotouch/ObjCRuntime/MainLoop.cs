// Stand-in for the main run loop: UIApplication.Main runs posted work on its thread; with no loop, work runs on the caller's thread.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace MonoTouch.ObjCRuntime
{
	internal static class MainLoop
	{
		static Thread thread;
		static BlockingCollection<Action> queue;

		public static void Run ()
		{
			thread = Thread.CurrentThread;
			queue = new BlockingCollection<Action> ();
			foreach (var action in queue.GetConsumingEnumerable ()) {
				action ();
				Runtime.DrainPool ();
			}
		}

		// Waits for the action; its exception is rethrown to the caller.
		public static void Invoke (Action action)
		{
			var q = queue;
			if (q == null || Thread.CurrentThread == thread) {
				action ();
				return;
			}
			ExceptionDispatchInfo error = null;
			using (var done = new ManualResetEventSlim ()) {
				q.Add (() => {
					try {
						action ();
					} catch (Exception e) {
						error = ExceptionDispatchInfo.Capture (e);
					} finally {
						done.Set ();
					}
				});
				done.Wait ();
			}
			if (error != null)
				error.Throw ();
		}
	}
}
