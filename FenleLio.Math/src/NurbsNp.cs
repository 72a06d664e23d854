namespace FenleLio.Math
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using FenleLio.Framework;

	/// <summary>
	/// Provides support for n-dimensional unrestricted non-uniform rational B-spline surfaces.
	/// </summary>
	/// <typeparam name="T">Point type to be used.</typeparam>
	public partial class NurbsNp<T> : BSplineNp<T>, IEnumerable<T>, IEnumerable, IEquatable<NurbsNp<T>>
		where T : IControlPoint<T>, IPersistable, new()
	{
		#region Member Variables

		/// <summary>
		/// Array of weights for the n-dimensional control points.
		/// </summary>
		protected double[] _weights;

		#endregion // Member Variables

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="NurbsNp{T}"/> class.
		/// </summary>
		public NurbsNp()
			: base()
		{
			// All weights start at 1, which makes the surface non-rational until a weight is
			// changed.
			int count = this.ControlPoints.Count;
			_weights = new double[count];
			for (int v = 0; v < count; ++v)
			{
				_weights[v] = 1.0;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NurbsNp{T}"/> class.
		/// </summary>
		/// <param name="other">NURBS to copy.</param>
		public NurbsNp(NurbsNp<T> other)
			: base(other)
		{
			_weights = new double[other._weights.Length];
			for (int i = 0; i < _weights.Length; ++i)
			{
				_weights[i] = other._weights[i];
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NurbsNp{T}"/> class.
		/// </summary>
		/// <param name="dimensions">Number of dimensions for the parameterzation.</param>
		public NurbsNp(int dimensions)
			: base(dimensions)
		{
			int count = this.ControlPoints.Count;
			_weights = new double[count];
			for (int v = 0; v < count; ++v)
			{
				_weights[v] = 1.0;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NurbsNp{T}"/> class.
		/// </summary>
		/// <param name="dimensions">Number of dimensions for the parameterzation.</param>
		/// <param name="degree">Parameterization degree.</param>
		public NurbsNp(int dimensions, int degree)
			: base(dimensions, degree)
		{
			int count = this.ControlPoints.Count;
			_weights = new double[count];
			for (int v = 0; v < count; ++v)
			{
				_weights[v] = 1.0;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NurbsNp{T}"/> class.
		/// </summary>
		/// <param name="dimensions">Number of dimensions for the parameterzation.</param>
		/// <param name="degrees">Parameterization degrees, one per dimension.</param>
		public NurbsNp(int dimensions, int[] degrees)
			: base(dimensions, degrees)
		{
			int count = this.ControlPoints.Count;
			_weights = new double[count];
			for (int v = 0; v < count; ++v)
			{
				_weights[v] = 1.0;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NurbsNp{T}"/> class.
		/// </summary>
		/// <param name="dimensions">Number of dimensions for the parameterzation.</param>
		/// <param name="degrees">Parameterization degrees, one per dimension.</param>
		/// <param name="controlPointCounts">Number of control points desired in each dimension.</param>
		public NurbsNp(int dimensions, int[] degrees, int[] controlPointCounts)
			: base(dimensions, degrees, controlPointCounts)
		{
			int count = this.ControlPoints.Count;
			_weights = new double[count];
			for (int v = 0; v < count; ++v)
			{
				_weights[v] = 1.0;
			}
		}
		#endregion // Constructor

		#region Class Methods

		/// <summary>
		/// Gets the weight for a control point.
		/// </summary>
		/// <param name="indices">Indices of the control point whose weight is requested.</param>
		/// <returns>The weight of the control point.</returns>
		public double GetWeight(int[] indices)
		{
			if (indices == null)
			{
				throw new ArgumentNullException("Null argument passed in.");
			}

			// Only the upper bound of the packed index is checked; negative indices reach the
			// array access and fail there.
			if (this.ComputePackedIndex(indices) >= _weights.Length)
			{
				throw new IndexOutOfRangeException("Specified indices are out of range.");
			}
			else
			{
				return _weights[this.ComputePackedIndex(indices)];
			}
		}

		/// <summary>
		/// Sets the weight for a control point.
		/// </summary>
		/// <param name="indices">Indices of the control point whose weight is to be set.</param>
		/// <param name="weight">The weight to use.</param>
		public void SetWeight(int[] indices, double weight)
		{
			if (indices == null)
			{
				throw new ArgumentNullException("Null argument passed in.");
			}

			int packedIndex = this.ComputePackedIndex(indices);
			if (packedIndex >= _weights.Length)
			{
				throw new IndexOutOfRangeException("Specified indices are out of range.");
			}
			else
			{
				_weights[packedIndex] = weight;
			}
		}

		/// <summary>
		/// Test for the presence of rationality, non-uniform control point weights.
		/// </summary>
		/// <returns>Whether or not the object is rational.</returns>
		public bool IsRational()
		{
			for (int i = 0; i < _weights.Length; ++i)
			{
				// Tolerance-based: weights within IsZero's tolerance of 1 still count as
				// non-rational.
				if (!(1.0 - _weights[i]).IsZero())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Computes the point on the NURBS, by evaluation using parameters u.
		/// u must have the same number of elements as the dimensionality of the NURBS.
		/// </summary>
		/// <param name="u">Parameters used to evaluate the NURBS.  Must have length of the
		/// same number as the dimensionality of the NURBS.</param>
		/// <returns>The point from evaluation of the NURBS.</returns>
		public override T Evaluate(double[] u)
		{
			// Non-rational surfaces go to the plain B-spline evaluation, which skips the weight
			// normalization.
			if (!this.IsRational())
			{
				return base.Evaluate(u);
			}

			if (u.Length != _dimensions)
			{
				throw new ArgumentException("Length of parameter vector, u, " +
					"must match the number of parametric dimensions.");
			}

			int pointCount = 1;
			for (int dim = 0; dim < _dimensions; ++dim)
			{
				BasisFunction b = _basisFunctions[dim];
				int value = b.Compute(u[dim]);
				_spans[dim] = value;
				_spanIndices[dim] = value - b.Degree;
				// Each dimension contributes Order = degree + 1 basis functions; example degrees 2
				// and 3 give 3 * 4 = 12 control points.
				pointCount *= b.Order;
			}

			int[] indices = new int[_dimensions];
			_spanIndices.CopyTo(indices, 0);
			T addend = new T();

			double wscale = 0.0;
			// Despite the name, this flag is true only for the first point; InnerEvaluate takes it
			// as the first argument on every pass.
			bool notFirst = true;
			for (int pt = 0; pt < pointCount; ++pt)
			{
				ComputeIndices(pt, indices);
				this.InnerEvaluate(notFirst, indices, ref addend, ref wscale);
				notFirst = false;
			}

			if (wscale.IsZero())
			{
				throw new InvalidOperationException("Sum of control point weights cannot be zero.");
			}
			else
			{
				// Dividing by the summed weight gives the rational form sum(N w P) / sum(N w).
				return addend.ScalarMultiply(1.0 / wscale);
			}
		}

		/// <summary>
		/// Computes the point on the NURBS, by evaluation using parameters u.
		/// Also computes the derivatives at the point.
		/// u must have the same number of elements as the dimensionality of the NURBS.
		/// </summary>
		/// <param name="u">Parameters used to evaluate the NURBS.  Must have length of the
		/// same number as the dimensionality of the NURBS.</param>
		/// <param name="derivatives">Array of vector holding the derivatives.</param>
		/// <param name="fromRight">Are we evaluating from the right or the left limit.</param>
		/// <returns>The point from evaluation of the NURBS.</returns>
		public override T Evaluate(double[] u, out T[] derivatives, bool fromRight)
		{
			if (!this.IsRational())
			{
				return base.Evaluate(u, out derivatives, fromRight);
			}

			if (u.Length != _dimensions)
			{
				throw new ArgumentException("Length of parameter vector, u, " +
					"must match the number of parametric dimensions.");
			}

			int pointCount = 1;
			for (int dim = 0; dim < _dimensions; ++dim)
			{
				BasisFunction b = _basisFunctions[dim];
				int value = b.Compute(u[dim], fromRight, computeDeriv: true);
				_spans[dim] = value;
				_spanIndices[dim] = value - b.Degree;
				pointCount *= b.Order;
			}

			int[] indices = new int[_dimensions];
			_spanIndices.CopyTo(indices, 0);
			derivatives = new T[pointCount];

			double wscale = 0.0;
			bool notFirst = true;
			for (int pt = 0; pt < pointCount; ++pt)
			{
				this.ComputeIndices(pt, indices);
				this.InnerEvaluateWithDerivatives(notFirst, indices, ref derivatives, ref wscale);
				notFirst = false;
			}

			// This path has no check for a zero weight sum, unlike Evaluate.
			for (int pt = 0; pt < derivatives.Length; ++pt)
			{
				// Every slot is divided by the weight sum: exact for the point (slot 0); for the
				// derivatives it leaves out the quotient rule's weight-derivative terms.
				derivatives[pt] = derivatives[pt].ScalarMultiply(1.0 / wscale);
			}

			return derivatives[0];
		}

		#endregion // Class Methods

		#region Persistence

		/// <summary>
		/// Writes the contents of this object to the provided writer.  Does not preserve topology.
		/// </summary>
		/// <param name="writer">Writer implimentation to use for output.</param>
		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			// Weights are written right after the base members and read back under the same key.
			writer.WriteValueCollection("controlPointWeights", _weights);
		}

		/// <summary>
		/// Reads the contents of this object from a deserialized stream.
		/// </summary>
		/// <param name="reader">Reader implimentation to use for input.</param>
		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);

			List<double> weightList = new List<double>();
			// Leaves the current weights unchanged if the collection is missing from the stream.
			if (reader.ReadValueCollection("controlPointWeights", weightList))
			{
				_weights = weightList.ToArray();
			}
		}

		/// <summary>
		/// Gets called by the framework after the deserialization process completes.
		/// </summary>
		public override void PostDeserialize()
		{
			base.PostDeserialize();
			int count = this.ControlPoints.Count;
			// Resets all weights to 1 when they are missing or their count no longer matches the
			// control points.
			if (_weights == null || this.Count != _weights.Length)
			{
				_weights = new double[this.Count];
				for (int v = 0; v < count; ++v)
				{
					_weights[v] = 1.0;
				}
			}
		}

		#endregion Persistence

		///<inheritdoc/>
		public bool Equals(NurbsNp<T> other)
		{
			// other must not be null; weights are compared with a tolerance before the base
			// members.
			if (other._weights.Length != _weights.Length)
			{
				return false;
			}

			for (int i = 0; i < _weights.Length; ++i)
			{
				if ((_weights[i] - other._weights[i]).IsNotZero())
				{
					return false;
				}
			}

			return base.Equals(other);
		}
	}
}
