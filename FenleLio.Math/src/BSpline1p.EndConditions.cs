using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
	public partial class BSpline1p<T>
	{
		/// <summary>
		/// Creates the curve of the given degree that passes through pointsOnSpline at
		/// parametricValues and meets a condition at each end (see <see cref="BSplineEndCondition"/>):
		/// Slope gives the first derivative the end value, Zero1p and Flat make it zero, Natural and
		/// Best make the second derivative zero, None and Default add no condition. Each condition
		/// adds one control point; the knots are averages of the parameters, the end parameters
		/// counted once more per condition.
		/// </summary>
		/// <param name="degree">Degree of the curve.</param>
		/// <param name="startCondition">Condition at the first parameter.</param>
		/// <param name="startValue">First derivative at the start, for Slope.</param>
		/// <param name="parametricValues">Strictly monotonic parameters, one per point.</param>
		/// <param name="pointsOnSpline">Points the curve passes through.</param>
		/// <param name="endCondition">Condition at the last parameter.</param>
		/// <param name="endValue">First derivative at the end, for Slope.</param>
		public BSpline1p(int degree, BSplineEndCondition startCondition, T startValue,
			IList<double> parametricValues, IList<T> pointsOnSpline,
			BSplineEndCondition endCondition, T endValue)
		{
			if (parametricValues == null || pointsOnSpline == null)
			{
				throw new System.ArgumentNullException("parametricValues and pointsOnSpline cannot be null");
			}
			if (parametricValues.Count != pointsOnSpline.Count || pointsOnSpline.Count < 2)
			{
				throw new System.ArgumentException("At least two points are needed, one per parametric value.");
			}

			List<double> u = new List<double>(parametricValues);
			List<T> q = new List<T>(pointsOnSpline);
			if (!this.OrderAsMonotonicallyIncreasing(u, q))
			{
				throw new System.ArgumentException("Parametric values must be strictly monotonic.");
			}

			int startOrder = DerivativeOrder(startCondition);
			int endOrder = DerivativeOrder(endCondition);
			int n = q.Count;
			int count = n + (startOrder > 0 ? 1 : 0) + (endOrder > 0 ? 1 : 0);
			if (degree < 1 || degree >= count || startOrder > degree || endOrder > degree)
			{
				throw new System.ArgumentException("The degree must be at least the order of the end conditions and less than the number of control points.");
			}

			// Parameters with each conditioned end repeated once more, one per control point.
			List<double> extended = new List<double>(count);
			if (startOrder > 0) extended.Add(u[0]);
			extended.AddRange(u);
			if (endOrder > 0) extended.Add(u[n - 1]);

			// Clamped knots: degree + 1 at each end, interior knots by averaging.
			List<double> knots = new List<double>(count + degree + 1);
			for (int i = 0; i <= degree; i++) knots.Add(u[0]);
			for (int j = 1; j < count - degree; j++)
			{
				double sum = 0.0;
				for (int i = j; i < j + degree; i++) sum += extended[i];
				knots.Add(sum / degree);
			}
			for (int i = 0; i <= degree; i++) knots.Add(u[n - 1]);

			KnotVector kv = new KnotVector(degree, knots);
			BasisFunction basis = new BasisFunction(kv);

			// One row per point on the curve, then one per end condition.
			Matrix system = new Matrix(count, count);
			T zero = q[0].ScalarMultiply(0.0);
			List<T> rhs = new List<T>(count);
			int row = 0;
			for (int k = 0; k < n; k++, row++)
			{
				int span = basis.Compute(u[k]);
				for (int i = span - degree; i <= span; i++)
				{
					system[row, i] = basis.Basis(i);
				}
				rhs.Add(q[k]);
			}
			if (startOrder > 0)
			{
				FillDerivativeRow(system, row++, basis, u[0], degree, startOrder);
				rhs.Add(startCondition == BSplineEndCondition.Slope ? startValue : zero);
			}
			if (endOrder > 0)
			{
				FillDerivativeRow(system, row++, basis, u[n - 1], degree, endOrder);
				rhs.Add(endCondition == BSplineEndCondition.Slope ? endValue : zero);
			}

			IMatrix inverse = system.Inverse;
			T[] controlPoints = new T[count];
			for (int i = 0; i < count; i++)
			{
				T point = rhs[0].ScalarMultiply(inverse[i, 0]);
				for (int k = 1; k < count; k++)
				{
					point = point.Add(rhs[k].ScalarMultiply(inverse[i, k]));
				}
				controlPoints[i] = point;
			}

			this._basisFunction = basis;
			this._controlPoints = controlPoints;
		}

		/// <summary>
		/// The derivative an end condition fixes: 1 for Slope, Zero1p and Flat, 2 for Natural and
		/// Best, 0 (none) for None and Default.
		/// </summary>
		private static int DerivativeOrder(BSplineEndCondition condition)
		{
			switch (condition)
			{
				case BSplineEndCondition.Slope:
				case BSplineEndCondition.Zero1p:
				case BSplineEndCondition.Flat:
					return 1;
				case BSplineEndCondition.Natural:
					return 2;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Writes the derivatives of the given order of the basis functions at u into a row.
		/// </summary>
		private static void FillDerivativeRow(Matrix system, int row, BasisFunction basis, double u, int degree, int order)
		{
			int span = basis.Compute(u);
			for (int i = span - degree; i <= span; i++)
			{
				double[] derivatives;
				basis.Basis(i, out derivatives);
				system[row, i] = derivatives[order];
			}
		}
	}
}
