/*
 * Holds a predicate that reports whether a thread is alive, exposed through a single static
 * instance. A thread is alive once started and until it terminates.
 */
using System;
using System.Threading;

namespace App
{
	internal static partial class ThreadHelper
	{
		[Serializable]
		private sealed class ThreadAliveFilter
		{
			public static readonly ThreadHelper.ThreadAliveFilter Instance;

			public static Func<Thread, bool> ThreadFilter;

			static ThreadAliveFilter()
			{
				ThreadHelper.ThreadAliveFilter.Instance = new ThreadHelper.ThreadAliveFilter();
			}

			public ThreadAliveFilter()
			{
			}

			internal bool IsThreadAlive(Thread thread)
			{
				return thread.IsAlive;
			}
		}
	}
}
