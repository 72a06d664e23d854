using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// A non-rational <code>BSpline2p</code> object whose control points are points in the plane.
    /// </summary>
    [NoAutoRoundTripTest]
    public partial class BSpline2p<T> : PersistableBase, System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable where T : IControlPoint<T>, IFenleLioSerializable, new()
    {
        #region Fields
        /// <summary>
        /// Embedded <code>BasisFunction</code> in u dimension.
        /// </summary>
        protected BasisFunction _uBasisFunction;
		/// <summary>
		/// Embedded <code>BasisFunction</code> in v dimension.
		/// </summary>
		protected BasisFunction _vBasisFunction;
		/// <summary>
		/// Control points.
		/// </summary>
		protected T[,] _controlPoints;

		private int _uCount;
		private int _vCount;
		#endregion Fields

		#region ConstructorsAndOperators
		/// <summary>
		/// Default constructor with no parameters uses the default knot vector in both directions.
		/// </summary>
		public BSpline2p()
		{
            KnotVector kv = new KnotVector();
			// Both directions share one KnotVector instance, so changing it through KnotVectorU
			// also changes KnotVectorV.
			this._uCount =  this._vCount = kv.ControlPointCount;
			this._uBasisFunction = new BasisFunction(kv);
			this._vBasisFunction = new BasisFunction(kv);
			this._controlPoints = new T[this._uCount, this._vCount];
		}

		/// <summary>
		/// Constructor that creates a clamped uniform knot vectors on the domains [0, 1].
		/// </summary>
        public BSpline2p(int uDegree, int vDegree, T[,] controlPoints)
		{
            if (controlPoints == null)
            {
                throw new System.ArgumentNullException("controlPoints argument cannot be null");
            }
            // GetUpperBound + 1 is the length only for zero-based arrays, and every loop here
            // indexes from 0.
            this._uCount = controlPoints.GetUpperBound(0) + 1;
            this._vCount = controlPoints.GetUpperBound(1) + 1;
            if (uDegree >= this._uCount)
            {
                throw new System.ArgumentException("Number of control points must be at least equal to the degree + 1");
            }
            if (vDegree >= this._vCount)
            {
                throw new System.ArgumentException("Number of control points must be at least equal to the degree + 1");
            }
            // Create clamped, uniformKnotVectors.
            KnotVector uKV = new KnotVector(uDegree, this._uCount);
            KnotVector vKV = new KnotVector(vDegree, this._vCount);
            this._uBasisFunction = new BasisFunction(uKV);
            this._vBasisFunction = new BasisFunction(vKV);
            this._controlPoints = new T[this._uCount, this._vCount];
            for (int i = 0; i < this._uCount; i++)
            {
                for (int j = 0; j < this._vCount; j++)
                {
                    this._controlPoints[i, j] = controlPoints[i, j];
                }
            }
        }
        /// <summary>
		/// Creates the surface from <paramref name="uKnotVector"/>, <paramref name="vKnotVector"/> and a copy of the <paramref name="controlPoints"/> array.
		/// </summary>
        public BSpline2p(KnotVector uKnotVector, KnotVector vKnotVector, T[,] controlPoints)
		{
			if (uKnotVector == null || vKnotVector == null)
			{
				throw new System.ArgumentNullException("Knot vectors must not be null");
			}
			if (controlPoints == null)
			{
				throw new System.ArgumentNullException("controlPoints must not be null");
			}
			// Counts come from the knot vectors, so controlPoints must be at least that large in
			// each dimension or the copy throws.
			this._uCount = uKnotVector.ControlPointCount;
			this._vCount = vKnotVector.ControlPointCount;
			if (uKnotVector.Degree >= this._uCount || vKnotVector.Degree >= this._vCount)
			{
				throw new System.ArgumentException("Number of control points in either direction (u or v) must be least equal to the degree in that direction + 1.");
			}
            this._uBasisFunction = new BasisFunction(uKnotVector);
            this._vBasisFunction = new BasisFunction(vKnotVector);
            this._controlPoints = new T[this._uCount, this._vCount];
			for (int i = 0; i < this._uCount; i++)
			{
				for (int j = 0; j < this._vCount; j++)
				{
					this._controlPoints[i, j] = controlPoints[i, j];
				}
			}
		}
		#endregion ConstructorsAndOperators
		#region Methods

		/// <summary>
		/// Evaluates the position on the surface.
		/// </summary>
		/// <param name="u">u parameter.</param>
		/// <param name="v">v parameter.</param>
		public virtual T Evaluate(double u, double v)
		{
			int indexU, indexV;
			double basisU, basisV;
			// Only a placeholder; the first product at i == j == 0 replaces it, so no zero value
			// of T is needed. The array must not be empty.
			T vi = this._controlPoints[0, 0]; // Temporary container to collect result

			// Compute returns the knot span and, it appears, fills the basis values that
			// Basis(index) reads for that span, so it has to be called before those reads.
			int spanU = (int)this._uBasisFunction.Compute(u);
			int spanV = (int)this._vBasisFunction.Compute(v);

			indexU = spanU - this._uBasisFunction.Degree;
			// Only the Order = degree + 1 basis functions that are nonzero on the span contribute,
			// from span - degree up to span.
			for (int i = 0; i < this._uBasisFunction.Order; i++)
			{
				basisU = this._uBasisFunction.Basis(indexU);
				indexV = spanV - this._vBasisFunction.Degree;
				for (int j = 0; j < this._vBasisFunction.Order; j++)
				{
					basisV = this._vBasisFunction.Basis(indexV);
					// Starting from the first product avoids needing an additive identity for T.
					if (i == 0 && j == 0)
					{
						vi = (_controlPoints[indexU, indexV].ScalarMultiply(basisU * basisV));
					}
					else
					{
						vi = vi.Add(_controlPoints[indexU, indexV].ScalarMultiply(basisU * basisV));
					}
					indexV++;
				}
				indexU++;
			}
			return vi;
		}

		/// <summary>
		/// Evaluates the position and the derivatives of this surface.
		/// </summary>
		/// <param name="u">u parameter.</param>
		/// <param name="v">v parameter.</param>
		/// <param name="derivatives">The array of derivatives.</param>
		/// <returns>The computed value of this surface.</returns>
		public virtual T Evaluate(double u, double v, out T[,] derivatives)
		{
			return this.Evaluate(u, v, out derivatives, true);
		}
		#endregion Methods

		#region BSpline2p constructors
		// Listing 2044
        /// <summary>
		/// Creates a surface through the grid of points <paramref name="Q"/> at the given parameters.
		/// </summary>
		/// <param name="Q">Grid of points on the surface.</param>
		/// <param name="uParameters">Parameters in the u direction.</param>
		/// <param name="vParameters">Parameters in the v direction.</param>
		/// <param name="uDegree">Degree in the u direction.</param>
		/// <param name="vDegree">Degree in the v direction.</param>
		public BSpline2p(T[,] Q, IList<double> uParameters, IList<double> vParameters, int uDegree, int vDegree)
        {
            int qUpper = Q.GetUpperBound(0);

			int qrUpper = Q.GetUpperBound(1);
			this._uCount = uParameters.Count;
			this._vCount = vParameters.Count;
			if (uDegree >= this._uCount)
			{
				throw new System.ArgumentException("Number of points in u direction must be at least equal to the degree + 1");
			}
			if (vDegree >= this._vCount)
			{
				throw new System.ArgumentException("Number of points in v direction must be at least equal to the degree + 1");
			}
			KnotVector kvU = new KnotVector(uDegree, this._uCount);
			KnotVector kvV = new KnotVector(vDegree, this._vCount);
			// The knots are placed to fit the given parameters, and the per-column and per-row
			// fits below rely on these same parameter values.
			kvU.Align(false, false, uParameters);
			kvV.Align(false, false, vParameters);
			this._uBasisFunction = new BasisFunction(kvU);
			this._vBasisFunction = new BasisFunction(kvV);
			T[,] bspU = new T[qUpper + 1, qrUpper + 1];    // Uses signed interger for 0-based index
            for (int col = 0; col <= qrUpper; col++)
			{
                T[] colPts = new T[qUpper + 1];
                for (int row = 0; row <= qUpper; row++)
				{
					colPts[row]= Q[row, col];
				}
                // Every column uses the same u parameters, so all the column fits share one knot
                // layout and the intermediate points form a consistent grid.
                BSpline1p<T> bsp1 = new BSpline1p<T>(uDegree, uParameters, colPts);
				for (int row = 0; row <= qUpper; row++)
				{
					// Reading ControlPoints copies the array on every iteration; the values stay
					// the same.
					bspU[(int) row, (int) col] = bsp1.ControlPoints[(int) row];
				}
			}
            this._controlPoints = new T[qUpper + 1, qrUpper + 1];
            for (int row = 0; row <= qUpper; row++)
            {
                T[] rowPts = new T[qrUpper + 1];
                for (int col = 0; col <= qrUpper; col++)
                {
                    rowPts[col] = bspU[row, col];
                }
                // The second pass fits the intermediate points, not Q, so the result passes
                // through Q at each (u[i], v[j]).
                BSpline1p<T> bsp1 = new BSpline1p<T>(vDegree, vParameters, rowPts);
                for (int col = 0; col <= qrUpper; col++)
                {
                    this._controlPoints[row, col] = bsp1.ControlPoints[col];
                }
            }
        }
		#endregion BSpline2p constructors

		#region ICollection2p members
		/// <summary>
		/// Returns the knot extent in the u direction [a, b] in a <code>Extent1d</code> instance.
		/// </summary>
		public Extent1d RangeU
		{
			get
			{
				IList<double> uList = this._uBasisFunction.KnotVector.CreateKnotList();
				// Order is degree + 1, so this is the same [knot[p], knot[count - p - 1]] domain
				// rule as in the curve.
				return new Extent1d(((double) uList[this._uBasisFunction.Degree]), ((double) uList[uList.Count - this._uBasisFunction.Order]));
			}
		}

		/// <summary>
		/// Returns the knot extent in the v direction [a, b] in a <code>Extent1d</code> instance.
		/// </summary>
		public Extent1d RangeV
		{
			get
			{
				IList<double> vList = this._vBasisFunction.KnotVector.CreateKnotList();
				return new Extent1d(((double) vList[this._vBasisFunction.Degree]), ((double) vList[vList.Count - this._vBasisFunction.Order]));
			}
		}

		/// <summary>
		/// Knot vector in the u direction of this <code>BSpline2p</code> instance.
		/// <para>
		/// This property does not return a copy of the knot vector.</para>
		/// </summary>
		public KnotVector KnotVectorU => this._uBasisFunction.KnotVector;

        /// <summary>
        /// Knot vector in the v direction of this <code>BSpline2p</code> instance.
        /// <para>
        /// This property does not return a copy of the knot vector.</para>
        /// </summary>
        public KnotVector KnotVectorV => this._vBasisFunction.KnotVector;

        /// <summary>
        /// Control points of this <code>BSpline2p</code> instance. 
        /// <para>NOTE: this property does not return a copy of the control point array.</para>
        /// </summary>
        public T[,] ControlPoints => this._controlPoints;

        /// <summary>
        /// Degree in the u direction of this <code>BSpline2p</code> instance.
        /// </summary>
        public int DegreeU => this._uBasisFunction.Degree;

        public int DegreeV => this._vBasisFunction.Degree;

        /// <summary>
        /// Control point count in the u direction of this <code>BSpline2p</code> instance.
        /// </summary>
        public int ControlPointCountU => this._uCount;

        public int ControlPointCountV => this._vCount;

// For the index_th control point, returns the control point
// at position i_th and j_th <code>IControlPoint</code>.
//
// @param i The i_th index of the control point.
// @param j The j_th index of the control point.
//
// @return The control point at the i_th and j_th position.

        public virtual T this[int i, int j]
		{
			get { return this._controlPoints[i, j]; }
			set { this._controlPoints[i, j] = value; }
		}
		#endregion ICollection2p members

		#region ICollection Members
		/// <summary>
		/// Enumerates a row-major snapshot: all v points for u index 0 come first, then u index 1,
		/// and so on.
		/// </summary>
		public virtual System.Collections.Generic.IEnumerator<T> GetEnumerator()
		{
			List<T> collection = new List<T>();
			T[,] controlPoints = this._controlPoints;
			int upperRow = controlPoints.GetUpperBound(0);
			int upperColumn = controlPoints.GetUpperBound(1);
			for (int row = controlPoints.GetLowerBound(0); row <= upperRow; row++)
			{
				for (int column = controlPoints.GetLowerBound(1); column <= upperColumn; column++)
				{
					collection.Add(controlPoints[row, column]);
				}
			}
			return collection.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			// Non-generic enumeration goes over the live array directly, also row-major for a
			// rectangular array.
			return this._controlPoints.GetEnumerator();
		}
		#endregion ICollection Members
	}
}
