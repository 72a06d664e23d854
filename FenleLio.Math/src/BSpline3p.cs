using System;
using System.Collections;
using System.Collections.Generic;
using FenleLio.Framework;


namespace FenleLio.Math{
    [NoAutoRoundTripTest]
    public partial class BSpline3p<T> : PersistableBase, IEnumerable<T>, IEnumerable where T : IControlPoint<T>, IFenleLioSerializable, new()
    {
        /// <summary>
        /// One basis function per parameter direction. _uCount, _vCount and _wCount always match
        /// the three dimensions of _controlPoints.
        /// </summary>
        protected BasisFunction _uBasisFunction;
        protected BasisFunction _vBasisFunction;
        protected BasisFunction _wBasisFunction;
        protected T[,,] _controlPoints;
        private int _uCount;
        private int _vCount;
        private int _wCount;

        /// <summary>
        /// Constructs a 3D BSpline Volume.
        /// </summary>
		public BSpline3p ()
		{
            // All three directions are built from this same default knot vector, each with its own
            // BasisFunction.
            KnotVector kv = new KnotVector();
            _uCount = _vCount = _wCount = kv.ControlPointCount;
            _uBasisFunction = new BasisFunction(kv);
            _vBasisFunction = new BasisFunction(kv);
            _wBasisFunction = new BasisFunction(kv);
            // Every entry starts as default(T) until assigned through the indexer.
            _controlPoints = new T[_uCount,_vCount,_wCount];
		}

        
        /// <summary>
        /// Constructs a 3D BSpline Volume with a specified degree and control points.
        /// </summary>
        /// <param name="uDegree">The spline's degree in the U direction.</param>
        /// <param name="vDegree">The spline's degree in the V direction.</param>
        /// <param name="wDegree">The spline's degree in the W direction.</param>
        /// <param name="controlPoints">The spline's control points.</param>
        /// <remarks>The control point array is three dimensional with the first for index referring
        /// to the surfaces comprising the volume. The second and third indices
        /// refer to the control points on the surface.</remarks>
        public BSpline3p(int uDegree, int vDegree, int wDegree, T[,,] controlPoints)
        {
            if (controlPoints == null)
            {
                throw new ArgumentNullException("controlPoints argument cannot be null");
            }

            // GetUpperBound + 1 is the length of each dimension of a zero-based array.
            _uCount = controlPoints.GetUpperBound(0) + 1;
            _vCount = controlPoints.GetUpperBound(1) + 1;
            _wCount = controlPoints.GetUpperBound(2) + 1;

            // Each direction needs at least degree + 1 control points. A cubic direction (degree
            // 3) needs 4 or more.
            if (uDegree >= _uCount)
            {
                throw new ArgumentException(
                    "Number of control points must be at least equal to the degree + 1");
            }

            if (vDegree >= _vCount)
            {
                throw new ArgumentException(
                    "Number of control points must be at least equal to the degree + 1");
            }

            if (wDegree >= _wCount)
            {
                throw new ArgumentException(
                    "Number of control points must be at least equal to the degree + 1");
            }

            KnotVector uKnot = new KnotVector(uDegree, _uCount);
            KnotVector vKnot = new KnotVector(vDegree, _vCount);
            KnotVector wKnot = new KnotVector(wDegree, _wCount);

            _uBasisFunction = new BasisFunction(uKnot);
            _vBasisFunction = new BasisFunction(vKnot);
            _wBasisFunction = new BasisFunction(wKnot);

            _controlPoints = new T[_uCount,_vCount,_wCount];

            // The caller's array is not kept. Its elements are assigned, not cloned, into a new
            // array.
            for (int i = 0; i < _uCount; ++i)
            {
                for (int j = 0; j < _vCount; ++j)
                {
                    for (int k = 0; k < _wCount; ++k)
                    {
                        _controlPoints[i, j, k] = controlPoints[i, j, k];
                    }
                }
            }
        }

        /// <summary>
        /// Constructs a 3D BSpline Volume with specified knot vectors and control points.
        /// </summary>
        /// <param name="uKnotVector">The U knot vector.</param>
        /// <param name="vKnotVector">The V knot vector.</param>
        /// <param name="wKnotVector">The W knot vector.</param>
        /// <param name="controlPoints">The spline's control points.</param>
        /// <remarks>The control point array is three dimensional with the first for index referring
        /// to the surfaces comprising the volume. The second and third indices
        /// refer to the control points on the surface.</remarks>
		public BSpline3p (KnotVector uKnotVector, KnotVector vKnotVector, KnotVector wKnotVector, T[,,] controlPoints)
		{
            if (uKnotVector == null || vKnotVector == null || wKnotVector == null)
            {
                throw new ArgumentNullException("Knot vectors must not be null");
            }

            if (controlPoints == null)
            {
                throw new ArgumentNullException("controlPoints must not be null");
            }

            // Counts come from the knot vectors, not the array. The array must be at least this
            // large in every dimension, or the copy below throws IndexOutOfRangeException.
            _uCount = uKnotVector.ControlPointCount;
            _vCount = vKnotVector.ControlPointCount;
            _wCount = wKnotVector.ControlPointCount;

            if (uKnotVector.Degree >= _uCount || vKnotVector.Degree >= _vCount 
                || wKnotVector.Degree >= _wCount) 
            {
                throw new ArgumentException("Number of control points in either direction (u,v, or w) must be least equal to the degree in that direction + 1.");
            } 

            _uBasisFunction = new BasisFunction(uKnotVector);
            _vBasisFunction = new BasisFunction(vKnotVector);
            _wBasisFunction = new BasisFunction(wKnotVector);

            _controlPoints = new T[_uCount,_vCount,_wCount];

            for (int i = 0; i < _uCount; ++i)
            {
                for (int j = 0; j < _vCount; ++j)
                {
                    for (int k = 0; k < _wCount; ++k)
                    {
                        _controlPoints[i,j,k] = controlPoints[i,j,k]; 
                    }
                }
            }
		}

        /// <summary>
        /// Evaluates the spline volume at a specified (u,v,w) parameter
        /// </summary>
        /// <param name="u">The u-parameter to evaluate the volume.</param>
        /// <param name="v">The v-parameter to evaluate the volume.</param>
        /// <param name="w">The w-parameter to evaluate the volume.</param>
        /// <returns>The 3d point located at the (u,v,w) parameter.</returns>
        public virtual T Evaluate(double u, double v, double w)
        {
            T sum;
            int uIndex;
            int vIndex;
            int wIndex;
            double uN;
            double vN;
            double wN;

			// This only satisfies definite assignment. The first product replaces it, so this
			// corner point is not added in.
			sum = _controlPoints[0,0,0];

			// Each Compute result is the last index of the nonzero basis functions for that
			// parameter. With Order 3 and Degree 2, an end of 5 visits indices 3, 4 and 5.
			int uEnd = _uBasisFunction.Compute (u);

			int vEnd = _vBasisFunction.Compute (v);

			int wEnd = _wBasisFunction.Compute (w);

            uIndex = uEnd - _uBasisFunction.Degree;

            // Tensor product: Order^3 terms, each weighted by uN * vN * wN.
            for (int i = 0; i < _uBasisFunction.Order; ++i)
            {
                uN = _uBasisFunction.Basis(uIndex);
                // The v index is reset for every u step, and the w index for every v step.
                vIndex = vEnd - _vBasisFunction.Degree;

                for (int j = 0; j < _vBasisFunction.Order; ++j)
                {
                    vN = _vBasisFunction.Basis(vIndex);
                    wIndex = wEnd - _wBasisFunction.Degree;

                    for (int k = 0; k < _wBasisFunction.Order; ++k)
                    {
                        wN = _wBasisFunction.Basis(wIndex);

                        // The first term is assigned instead of added, so T never needs a zero
                        // element.
                        if (i == 0 && j == 0 && k == 0)
                        {
                            sum = _controlPoints[uIndex,vIndex,wIndex].ScalarMultiply(uN * vN * wN);
                        }
                        else
                        {
                            sum = sum.Add(_controlPoints[uIndex,vIndex,wIndex].ScalarMultiply(uN * vN * wN));
                        }
                        wIndex++;
                    }                    
                    vIndex++;
                }
                uIndex++;
            }
            return sum;
        }

        public virtual T Evaluate(double u, double v, double w, out T[,,] derivatives)
        {
            return Evaluate(u, v, w, out derivatives, true);
        }

        /// <summary>
        /// Gets the range of the spline , in the U-parameter direction.
        /// </summary>
        /// <value>The range of the spline in the U-parameter direction.</value>
        public Extent1d RangeU
        {
            get
            {
                IList<double> knots = _uBasisFunction.KnotVector.CreateKnotList();

                // The valid range runs from knots[Degree] to knots[Count - Order]. With 4 knots at
                // 0 followed by 4 at 1 and Order 4, that is knots[3] = 0 to knots[4] = 1.
                return new Extent1d(knots[_uBasisFunction.Degree],knots[knots.Count - _uBasisFunction.Order]);
            }
        }

        /// <summary>
        /// Gets the range of the spline and V-parameter direction.
        /// </summary>
        /// <value>The range of the spline in the V-parameter direction.</value>
        public Extent1d RangeV
        {
            get
            {
                IList<double> knots = _vBasisFunction.KnotVector.CreateKnotList();
                return new Extent1d(knots[_vBasisFunction.Degree],knots[knots.Count - _vBasisFunction.Order]);
            }
        }
		
				/// <summary>
        /// Gets the range of the spline and W-parameter direction.
        /// </summary>
        /// <value>The range of the spline in the W-parameter direction.</value>
        public Extent1d RangeW
        {
            get
            {
                IList<double> knots = _wBasisFunction.KnotVector.CreateKnotList();
                return new Extent1d(knots[_wBasisFunction.Degree],knots[knots.Count - _wBasisFunction.Order]);
            }
        }
				
        /// <summary>
        /// Gets the degree of the spline, in the U direction.
        /// </summary>
        /// <value>The degree of the spline, in the U direction.</value>
        public int DegreeU
        {
            get { return _uBasisFunction.Degree; }
        }

        /// <summary>
        /// Gets the degree of the spline, in the V direction.
        /// </summary>
        /// <value>The degree of the spline, in the V direction.</value>
        public int DegreeV
        {
            get { return _vBasisFunction.Degree; }
        }
        
				/// <summary>
        /// Gets the degree of the spline, in the W direction.
        /// </summary>
        /// <value>The degree of the spline, in the W direction.</value>
        public int DegreeW
        {
            get { return _wBasisFunction.Degree; }
        }

				/// <summary>
        /// Gets the number of control points in the U-parameter direction.
        /// </summary>
        /// <value>The number of control points in the U direction.</value>
        public int ControlPointCountU
        {
            get { return _uCount; }
        }

        /// <summary>
        /// Gets the number of control points in the V-parameter direction.
        /// </summary>
        /// <value>The number of control points in the V-parameter direction.</value>
        public int ControlPointCountV
        {
            get { return _vCount; }
        }

				/// <summary>
        /// Gets the number of control points in the W-parameter direction.
        /// </summary>
        /// <value>The number of control points in the W-parameter direction.</value>
        public int ControlPointCountW
        {
            get { return _wCount; }
        }

        /// <summary>
        /// Gets or sets the control point at the specified (i,j,k) where the 
        /// parameters i, j, and k values are the index of the control points.
        /// </summary>
        public virtual T this[int i, int j, int k]
        {
            get { return _controlPoints[i, j, k]; }
            // Writes go straight into the evaluated array, so the next Evaluate reflects the
            // change.
            set { _controlPoints[i, j, k] = value; }
        }

        /// <summary>
        /// Gets an enumerator for spline control points. Currently this 
        /// enumerator return the control points sorted in i = 0 to n (m) then 
        /// k = 0 to n(m)
        /// </summary>
        public virtual IEnumerator<T> GetEnumerator()
        {
            // This is a snapshot: later indexer writes do not affect an enumeration in progress.
            // Order is k fastest, then j, then i.
            List<T> items = new List<T>();
            T[, ,] cp = _controlPoints;

            int iEnd = cp.GetUpperBound(0);
            int jEnd = cp.GetUpperBound(1);
            int kEnd = cp.GetUpperBound(2);

            for (int i = cp.GetLowerBound(0); i <= iEnd; i++)
            {
                for (int j = cp.GetLowerBound(1); j <= jEnd; j++)
                {
                    for (int k = cp.GetLowerBound(2); k <= kEnd; k++)
                    {
                        T item = cp[i, j, k];
                        items.Add(item);
                    }
                }
            }
            return items.GetEnumerator();
        }

        /// <summary>
        /// Enumerates the live array in row-major order, the same order as the generic version, but
        /// without a snapshot.
        /// </summary>
        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (_controlPoints.GetEnumerator());
        }
    }
}
