using System;
using System.Linq;
using System.Threading;
using FenleLio.HPC;

namespace ParallelExample
{
	/// <summary>
	/// Sums squares with Parallel.For and counts words with Parallel.ForEach over the thread pool.
	/// </summary>
	internal static class Program
	{
		private static void Main()
		{
			Parallel.ThreadsCount = 4;
			long[] squares = new long[1000];
			Parallel.For(0, squares.Length, i => squares[i] = (long)i * i);
			Console.WriteLine("Sum of squares below 1000: " + squares.Sum());

			int letters = 0;
			Parallel.ForEach(new[] { "hull", "keel", "rudder", "mast" }, word => Interlocked.Add(ref letters, word.Length));
			Console.WriteLine("Letters in four words: " + letters);
		}
	}
}
