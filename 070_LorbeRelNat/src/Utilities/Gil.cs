/*
 * Provides one process-wide lock and helpers to run delegates under it, so callers share a single
 * critical section.
 */
using System.Threading;
using System;

namespace LorbeRel.Nat.Utilities
{
	internal static class Gil
	{
		internal static readonly object Locker = new object();

		internal static void RunLocked(this Action action)
		{
			lock (Locker)
			{
				action();
			}
		}
		
		internal static T GetLocked<T>(this Func<T> action)
		{
			lock (Locker)
			{
				return action();
			}
		}

		/// <summary>
		/// This starts the thread without taking Locker.
		/// </summary>
		public static Thread RunOnThread(Action action)
		{
			var thread = new Thread(new ThreadStart(action));
			thread.Start();
			return thread;
		}
	}
}
