using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
	public partial class BSplineNp<T>
	{
		/// <summary>
		/// Copy constructor: the knot vectors and the control points are copied, so the new
		/// spline is independent of other.
		/// </summary>
		public BSplineNp( BSplineNp<T> other )
		{
			AllocateDimensionBasedArrays( other._dimensions );
			for( int i = 0; i < _dimensions; i++ )
			{
				_basisFunctions[i] = new BasisFunction( other._basisFunctions[i] );
				_controlPointCounts[i] = other._controlPointCounts[i];
			}

			ControlPoints = new PersistableEventList<T>( other._controlPoints.Count );
			foreach( T point in other._controlPoints )
			{
				_controlPoints.Add( (T)point.Clone() );
			}
		}

		/// <summary>
		/// Product of the basis values, at the last computed parameters, of the control point at
		/// indices.
		/// </summary>
		protected double ComputeBasisProduct( int[] indices )
		{
			double product = 1.0;
			for( int i = 0; i < _dimensions; i++ )
			{
				product *= _basisFunctions[i].Basis( indices[i] );
			}
			return product;
		}

		/// <summary>
		/// Adds the term of the control point at indices (its basis product times the point) to
		/// result; the first term replaces result.
		/// </summary>
		protected void InnerEvaluate( bool isFirstTerm, int[] indices, ref T result )
		{
			T term = _controlPoints[ComputePackedIndex( indices )].ScalarMultiply( ComputeBasisProduct( indices ) );
			result = isFirstTerm ? term : result.Add( term );
		}

		/// <summary>
		/// Basis derivatives of the control point at indices: entry k of dimension i's array is
		/// the k-th derivative of its basis function there.
		/// </summary>
		protected double[][] ComputeBasisDerivatives( int[] indices )
		{
			double[][] basisDerivatives = new double[_dimensions][];
			for( int i = 0; i < _dimensions; i++ )
			{
				_basisFunctions[i].Basis( indices[i], out basisDerivatives[i] );
			}
			return basisDerivatives;
		}

		/// <summary>
		/// Adds the terms of the control point at indices to every derivative; slot j holds the
		/// derivative whose orders ComputePackedDerivativesIndex packs to j. The first term
		/// replaces the slots.
		/// </summary>
		protected void InnerEvaluateWithDerivatives( bool isFirstTerm, int[] indices, ref T[] derivatives )
		{
			T point = _controlPoints[ComputePackedIndex( indices )];
			double[][] basisDerivatives = ComputeBasisDerivatives( indices );
			int[] orders = new int[_dimensions];
			for( int j = 0; j < derivatives.Length; j++ )
			{
				ComputeZeroOffsetIndices( j, orders );
				double weight = 1.0;
				for( int i = 0; i < _dimensions; i++ )
				{
					weight *= basisDerivatives[i][orders[i]];
				}
				T term = point.ScalarMultiply( weight );
				derivatives[j] = isFirstTerm ? term : derivatives[j].Add( term );
			}
		}
	}
}
