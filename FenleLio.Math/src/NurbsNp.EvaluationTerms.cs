namespace FenleLio.Math
{
	using System;
	using System.Collections.Generic;
	using FenleLio.Framework;

	public partial class NurbsNp<T>
	{
		/// <summary>
		/// Adds the weighted term w N P of the control point at indices to addend and w N to
		/// wscale; the first term replaces both. Evaluate divides the sums.
		/// </summary>
		protected void InnerEvaluate(bool isFirstTerm, int[] indices, ref T addend, ref double wscale)
		{
			int packedIndex = this.ComputePackedIndex(indices);
			double weightedBasis = _weights[packedIndex] * this.ComputeBasisProduct(indices);
			T term = _controlPoints[packedIndex].ScalarMultiply(weightedBasis);
			if (isFirstTerm)
			{
				addend = term;
				wscale = weightedBasis;
			}
			else
			{
				addend = addend.Add(term);
				wscale += weightedBasis;
			}
		}

		/// <summary>
		/// Adds the weighted terms w N^(k) P of the control point at indices to the derivative
		/// slots (packed as in the base class) and w N to wscale; the first term replaces them.
		/// </summary>
		protected void InnerEvaluateWithDerivatives(bool isFirstTerm, int[] indices, ref T[] derivatives, ref double wscale)
		{
			int packedIndex = this.ComputePackedIndex(indices);
			double weight = _weights[packedIndex];
			T point = _controlPoints[packedIndex];
			double[][] basisDerivatives = this.ComputeBasisDerivatives(indices);
			int[] orders = new int[_dimensions];
			for (int j = 0; j < derivatives.Length; j++)
			{
				this.ComputeZeroOffsetIndices(j, orders);
				double factor = weight;
				for (int i = 0; i < _dimensions; i++)
				{
					factor *= basisDerivatives[i][orders[i]];
				}
				T term = point.ScalarMultiply(factor);
				derivatives[j] = isFirstTerm ? term : derivatives[j].Add(term);
			}
			double weightedBasis = weight * this.ComputeBasisProduct(indices);
			wscale = isFirstTerm ? weightedBasis : wscale + weightedBasis;
		}
	}
}
