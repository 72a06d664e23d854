/*
 * Wraps a comparison function as an IComparer<T>; Compare returns the function's result unchanged.
 */
using System;
using System.Collections.Generic;
using Pritatia.WeightAndCost;
using FenleLio.Geometry;

	class DelegateComparer<T> : IComparer<T>
	{
		private readonly Func<T, T, int> compare;

		public DelegateComparer(Func<T, T, int> compareFunction)
		{
			compare = compareFunction;
		}

		public int Compare(T nodeX, T nodeY)
		{
			return compare(nodeX, nodeY);
		}
	}
