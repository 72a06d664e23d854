namespace FenleLio.Math
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Provides operations on collections, mostly lists. This includes iterating over collections
	/// and computing statistics.
	/// </summary>
	public static class MathCollectionUtility
	{
		/// <summary>
		/// Calls a function on each element of the list data.
		/// </summary>
		/// <param name="numbers">List of values to be manipulated.</param>
		/// <param name="f">Function that returns a double when passed a double.</param>
		public static void Manipulate(IList<double> numbers, CollectionFunction f)
		{
			for (int count = 0; count < numbers.Count; count++)
			{
				// Overwrites the list in place; Count is read on every pass, so f sees elements in
				// order.
				numbers[count] = f(numbers[count]);
			}
		}

		/// <summary>
		/// Computes element-wise absolute value.
		/// </summary>
		/// <param name="numbers">Matrix of values.</param>
		/// <returns>Matrix of values.</returns>
		public static IList<double> Abs(IEnumerable<double> numbers)
		{
			// A new list is returned and the input is left unchanged.
			IList<double> output = new List<double>();
			foreach (double value in numbers)
			{
				output.Add(Math.Abs(value));
			}

			return output;
		}

		/// <summary>
		/// Computes element-wise absolute value.
		/// </summary>
		/// <param name="numbers">Matrix of values.</param>
		/// <returns>Matrix of values.</returns>
		public static IList<int> Abs(IEnumerable<int> numbers)
		{
			IList<int> output = new List<int>();
			foreach (int value in numbers)
			{
				// Math.Abs(int.MinValue) throws OverflowException.
				output.Add(Math.Abs(value));
			}

			return output;
		}

		/// <summary>
		/// Computes element-wise absolute value.
		/// </summary>
		/// <param name="numbers">Matrix of values.</param>
		/// <returns>Matrix of values.</returns>
		public static IList<float> Abs(IEnumerable<float> numbers)
		{
			IList<float> output = new List<float>();
			foreach (float value in numbers)
			{
				// NaN stays NaN and negative zero becomes positive zero.
				output.Add(Math.Abs(value));
			}

			return output;
		}
	}
}
