using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
	public partial class BSpline1p<T>
	{
		/// <summary>
		/// Creates the curve of the given degree that passes through pointsOnSpline at
		/// parametricValues (global interpolation, see <see cref="Fit"/>).
		/// </summary>
		/// <param name="degree">Degree of the curve.</param>
		/// <param name="parametricValues">Strictly monotonic parameters, one per point.</param>
		/// <param name="pointsOnSpline">Points the curve passes through.</param>
		public BSpline1p(int degree, IList<double> parametricValues, IList<T> pointsOnSpline)
		{
			if (parametricValues == null || pointsOnSpline == null)
			{
				throw new System.ArgumentNullException("parametricValues and pointsOnSpline cannot be null");
			}
			if (degree >= pointsOnSpline.Count)
			{
				throw new System.ArgumentException("Number of control points must be at least equal to the degree + 1");
			}
			KnotVector kv = new KnotVector(degree, pointsOnSpline.Count);
			this._basisFunction = new BasisFunction(kv);
			this._controlPoints = new T[pointsOnSpline.Count];
			this.Fit(parametricValues, pointsOnSpline);
		}

		/// <summary>
		/// Makes this curve (same degree) pass through pointsOnSpline at parametricValues:
		/// the knots are averages of the parameters (<see cref="KnotVector.Align"/>) and the
		/// control points solve the collocation system N(u_k) P = Q. Decreasing parameters are
		/// taken in reverse order; the caller's lists are not changed.
		/// </summary>
		public void Fit(IList<double> parametricValues, IList<T> pointsOnSpline)
		{
			if (parametricValues.Count != pointsOnSpline.Count)
			{
				throw new System.ArgumentException("Number of parametric values does not match the number of points.");
			}
			int degree = this.Degree;
			int count = pointsOnSpline.Count;
			if (degree >= count)
			{
				throw new System.ArgumentException("Number of control points must be at least equal to the degree + 1");
			}

			List<double> u = new List<double>(parametricValues);
			List<T> q = new List<T>(pointsOnSpline);
			if (!this.OrderAsMonotonicallyIncreasing(u, q))
			{
				throw new System.ArgumentException("Parametric values must be strictly monotonic.");
			}

			KnotVector kv = new KnotVector(degree, count);
			kv.Align(false, false, u);
			BasisFunction basis = new BasisFunction(kv);

			// Collocation matrix: row k holds the basis functions at u[k].
			Matrix collocation = new Matrix(count, count);
			for (int k = 0; k < count; k++)
			{
				int span = basis.Compute(u[k]);
				for (int i = span - degree; i <= span; i++)
				{
					collocation[k, i] = basis.Basis(i);
				}
			}
			IMatrix inverse = collocation.Inverse;

			T[] controlPoints = new T[count];
			for (int i = 0; i < count; i++)
			{
				T point = q[0].ScalarMultiply(inverse[i, 0]);
				for (int k = 1; k < count; k++)
				{
					point = point.Add(q[k].ScalarMultiply(inverse[i, k]));
				}
				controlPoints[i] = point;
			}

			this._basisFunction = basis;
			this._controlPoints = controlPoints;
			RaiseNotifyPersistableStateChanged();
		}

		/// <summary>
		/// The point of the curve at u.
		/// </summary>
		/// <param name="u">Parameter.</param>
		/// <param name="evaluateExtended">True to allow u outside the knot range (the end spans'
		/// polynomials are extended); false makes such a u throw.</param>
		public virtual T Evaluate(double u, bool evaluateExtended)
		{
			int degree = this._basisFunction.Degree;
			int span = this._basisFunction.Compute(u, true, evaluateExtended);
			int first = span - degree;
			T result = this._controlPoints[first].ScalarMultiply(this._basisFunction.Basis(first));
			for (int i = first + 1; i <= span; i++)
			{
				result = result.Add(this._controlPoints[i].ScalarMultiply(this._basisFunction.Basis(i)));
			}
			return result;
		}

		/// <summary>
		/// The point of the curve at u and its derivatives: derivatives[k] is the k-th
		/// derivative with respect to u, for k = 0 .. Degree (derivatives[0] is the point).
		/// </summary>
		/// <param name="u">Parameter.</param>
		/// <param name="derivatives">The point and its derivatives.</param>
		/// <param name="evaluateExtended">True to allow u outside the knot range.</param>
		public virtual T Evaluate(double u, out T[] derivatives, bool evaluateExtended)
		{
			int degree = this._basisFunction.Degree;
			int span = this._basisFunction.Compute(u, true, evaluateExtended);
			derivatives = new T[degree + 1];
			for (int i = span - degree; i <= span; i++)
			{
				double[] basisDerivatives;
				this._basisFunction.Basis(i, out basisDerivatives);
				for (int k = 0; k <= degree; k++)
				{
					T term = this._controlPoints[i].ScalarMultiply(basisDerivatives[k]);
					derivatives[k] = (i == span - degree) ? term : derivatives[k].Add(term);
				}
			}
			return derivatives[0];
		}
	}
}
