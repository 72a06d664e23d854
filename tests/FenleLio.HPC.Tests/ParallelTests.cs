using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Xunit;

namespace FenleLio.HPC.Tests
{
	public class ParallelTests
	{
		[Fact]
		public void ForRunsEveryIndexOnceAcrossThePoolThreads()
		{
			// ThreadsCount is static and shared by every test that runs after it.
			Parallel.ThreadsCount = 4;
			int[] hits = new int[1000];
			var threads = new ConcurrentDictionary<int, bool>();
			Parallel.For(0, hits.Length, i =>
			{
				// Interlocked makes a second visit to an index show up as 2.
				Interlocked.Increment(ref hits[i]);
				threads[Thread.CurrentThread.ManagedThreadId] = true;
				// The spin keeps each body busy long enough for more than one thread to take work.
				Thread.SpinWait(2000);
			});
			Assert.All(hits, h => Assert.Equal(1, h));
			Assert.True(threads.Count > 1);
		}

		[Fact]
		public void ForEachVisitsEveryItemOnce()
		{
			Parallel.ThreadsCount = 3;
			var seen = new ConcurrentBag<int>();
			Parallel.ForEach(Enumerable.Range(10, 500), item => seen.Add(item));
			Assert.Equal(Enumerable.Range(10, 500), seen.OrderBy(i => i));
		}

		[Fact]
		public void OneThreadRunsTheLoopInOrderOnTheCaller()
		{
			Parallel.ThreadsCount = 1;
			var order = new System.Collections.Generic.List<int>();
			int caller = Thread.CurrentThread.ManagedThreadId;
			// With one thread the body runs on the caller, in order, so the plain List needs no
			// locking.
			Parallel.For(0, 5, i => { Assert.Equal(caller, Thread.CurrentThread.ManagedThreadId); order.Add(i); });
			Assert.Equal(new[] { 0, 1, 2, 3, 4 }, order);
		}
	}
}
