using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
	public partial class BSplineNp<T>
	{
		/// <summary>
		/// Removes one row of the control net (all control points with that index in the given
		/// dimension, zero offset) and the interior knot nearest it, so the spline keeps its degree
		/// and stays valid with one control point fewer in that dimension.
		/// </summary>
		public void RemoveNet(int dimension, int index)
		{
			if (dimension < 0 || dimension >= _dimensions)
			{
				throw new ArgumentOutOfRangeException("dimension");
			}
			int count = _controlPointCounts[dimension];
			if (index < 0 || index >= count)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			KnotVector knotVector = GetKnotVector(dimension);
			int degree = knotVector.Degree;
			if (count - 1 <= degree)
			{
				throw new InvalidOperationException("Removing the row would leave fewer control points than the degree + 1.");
			}

			// The full knot list has count + degree + 1 values; its interior knots are at
			// degree + 1 .. count - 1.
			List<double> knots = new List<double>(knotVector.CreateKnotList());
			int knot = System.Math.Min(System.Math.Max(index + (degree + 1) / 2, degree + 1), count - 1);
			knots.RemoveAt(knot);

			List<T> kept = new List<T>();
			for (int i = 0; i < _controlPoints.Count; i++)
			{
				if (ComputeDimensionIndices(i)[dimension] != index)
				{
					kept.Add(_controlPoints[i]);
				}
			}

			_controlPointCounts[dimension] = count - 1;
			_basisFunctions[dimension] = new BasisFunction(new KnotVector(degree, knots));
			PersistableEventList<T> points = new PersistableEventList<T>(kept.Count);
			foreach (T point in kept)
			{
				points.Add(point);
			}
			ControlPoints = points;
			RaiseNotifyPersistableStateChanged();
		}
	}
}
