/*
 * Represents a one-parameter B-spline as a BasisFunction built on a KnotVector plus a flat array
 * of control points of type T. Each constructor first builds the knot vector (default, uniform for
 * a degree, clamped uniform for a degree and count, or supplied), wraps it in the basis function,
 * then sizes the array. Degree, count, range and Greville abscissae are all read back through the
 * basis function. Serialization writes the knot vector before the control points, and
 * deserialization rebuilds the basis function first and sizes the array from it before filling it.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using System.Runtime.CompilerServices;

namespace FenleLio.Math
{
	/// <summary>
	/// A non-rational <code>BSpline1p</code> object whose control points are points on the plane.
	/// </summary>
	[NoAutoRoundTripTest]
	public partial class BSpline1p<T>: PersistableBase, IEnumerable<T> , System.Collections.IEnumerable where T: IControlPoint<T>, IFenleLioSerializable, new()
	{
		#region Fields
		/// <summary>
		/// Embedded <code>BasisFunction</code>.
		/// </summary>
		protected BasisFunction _basisFunction;

		/// <summary>
		/// Control points.
		/// </summary>
		protected T[] _controlPoints;
		#endregion Fields

		#region ConstructorsAndOperators
		public BSpline1p()
		{
			// Elements stay default(T), null for reference types, until set through the indexer.
			KnotVector kv = new KnotVector();
			this._basisFunction = new BasisFunction(kv);
			_controlPoints = new T[kv.ControlPointCount];
            _controlPoints.Initialize();
		}

		/// <summary>
		/// Constructor that creates a uniform knot vector on the domain [0, 1].
		/// </summary>
		public BSpline1p(int degree)
		{
			KnotVector kv = new KnotVector(degree);
			this._basisFunction = new BasisFunction(kv);
			this._controlPoints = new T[kv.ControlPointCount];
            this._controlPoints.Initialize();
		}

        /// <summary>
        /// Constructor that creates a clamped uniform knot vector on the domain [0, 1].
        /// </summary>
        public BSpline1p(int degree, int controlPointCount)
        {
            // A spline of degree p needs at least p + 1 control points, so degree 3 with 3 points
            // is rejected while degree 3 with 4 is accepted.
            if (degree >= controlPointCount)
            {
                throw new System.ArgumentException("Number of control points must be at least equal to the degree + 1");
            } 
            KnotVector kv = new KnotVector(degree, controlPointCount);
            this._basisFunction = new BasisFunction(kv);
            this._controlPoints = new T[controlPointCount];
            this._controlPoints.Initialize();
        }
        /// <summary>
        /// Constructor that creates a clamped uniform knot vector on the domain [0, 1]
        /// for the given control points.
        /// </summary>
        public BSpline1p(int degree, IList<T> controlPoints)
        {
            if (controlPoints == null)
            {
                throw new System.ArgumentNullException("controlPoints argument cannot be null");
            }
            if (degree >= controlPoints.Count)
            {
                throw new System.ArgumentException("Number of control points must be at least equal to the degree + 1");
            }
            KnotVector kv = new KnotVector(degree, controlPoints.Count);
            this._basisFunction = new BasisFunction(kv);
            int cpCount = controlPoints.Count;
            this._controlPoints = new T[cpCount];
            // Copies element by element into a fresh array, so later changes to the caller's list
            // do not affect this spline.
            for (int i = 0; i < cpCount; i++)
            {
                this._controlPoints[i] = controlPoints[i];
            }
        }

        public BSpline1p(KnotVector knotVector, IList<T> controlPoints)
		{
            if (knotVector == null)
            {
                throw new System.ArgumentNullException("knotVector argument cannot be null");
            }
            if (controlPoints == null)
			{
				throw new System.ArgumentNullException("controlPoints argument cannot be null");
			}
			// The degree comes from the supplied knot vector, and the point count is checked only
			// against that degree.
			if (knotVector.Degree >= controlPoints.Count)
			{
				throw new System.ArgumentException("Number of control points must be at least equal to the knot vector degree + 1");
			}
			this._basisFunction = new BasisFunction(knotVector);
			int cpCount = controlPoints.Count;
            this._controlPoints = new T[cpCount];
			for (int i = 0; i < cpCount; i++)
			{
				this._controlPoints[i] = controlPoints[i];
			}
		}
	
		#endregion ConstructorsAndOperators

		#region Methods

        // Returns 1 for monotonically increasing sequence of values
        // Returns -1 for monotonically decreasing sequence of values
        // Returns 0 if the values are not monotonic
        private int AreMonotonic(IList<double> parametricValues)
        {
            // The direction is taken from the last value minus the first, and every consecutive
            // step must then have that same sign. For [0, 0.5, 1] the result is 1. For [0, 0.5,
            // 0.5, 1] the zero step gives 0, and a list whose ends are equal gives 0 at once.
            int sgn = System.Math.Sign(parametricValues[parametricValues.Count - 1] - parametricValues[0]);
            if (sgn == 0)
            {
                return sgn;
            }
            for (int i = 0; i < parametricValues.Count - 1; ++i)
            {
                if (System.Math.Sign(parametricValues[ i + 1] - parametricValues[ i ]) != sgn) return 0;
            }
            return sgn;
        }
        private bool OrderAsMonotonicallyIncreasing(IList<double> parametricValues, IList<T> pointsOnSpline)
        {
            // Detect and sort collocation sequence montonically INCREASING
            int monototicityCheck = this.AreMonotonic(parametricValues);
            if (monototicityCheck == -1)
            {
                // Snapshots are taken before writing back because reversing in place would
                // overwrite entries not yet read. For example, [1, 0.5, 0] becomes [0, 0.5, 1],
                // and the points are reversed in step. Both lists must be writable and of equal
                // length.
                List<double> lParametrics = new List<double>(parametricValues);
                List<T> lPoints = new List<T>(pointsOnSpline);
                int i = 0;
                for (int j = lParametrics.Count - 1; j >= 0; j--)
                {
                    parametricValues[i] = lParametrics[j];
                    pointsOnSpline[i] = lPoints[j];
                    i++;
                }
                return true;
            }
            else if (monototicityCheck == 0)
            {
                return false;
            }
            // Increasing input is left untouched and reported as usable; only non-monotonic input
            // returns false.
            return true;
        }

    #endregion Methods

    #region AccessorsAndMutators
    /// <summary>
    /// Returns the knot extent [a, b] in a <code>Extent1d</code> instance.
    /// </summary>
    public Extent1d Range
		{
			get
			{
				int p = this._basisFunction.Degree;
				// The valid domain runs from knot p to knot count - (p + 1). For example, with
				// degree 2 and knots [0,0,0,0.5,1,1,1] it gives uList[2] = 0 and uList[4] = 1.
				int knotInc = p + 1;
				IList<double> uList = this._basisFunction.KnotVector.CreateKnotList();
				return new Extent1d(((double) uList[p]), ((double) uList[uList.Count - knotInc]));
			}
		}

        public int Degree => this._basisFunction.Degree;

        /// <summary>
        /// Reads the count from the basis function rather than from the array length.
        /// </summary>
        public int ControlPointCount => this._basisFunction.ControlPointCount;

        /// <summary>
        /// For the index_th control point, returns the control point
        /// at position index <code>T</code>.
        /// </summary>
        public virtual T this[int index]
		{
			// No copy is made and the index is not checked beyond the array's own bounds check.
			get { return this._controlPoints[index]; }
			set { this._controlPoints[index] = value; }
		}

        public IList<double> GetGrevilleAbscissae()
        {
            return this._basisFunction.KnotVector.ComputeGrevilleAbscissae();
        }
        /// <summary>
        /// The control points of this <code>BSpline1p</code> instance.
        /// <para>
        /// This propery returns a copy of the control point array.</para>
        /// </summary>
        public T[] ControlPoints
		{
			get
			{
				// Copies only the array, so reference-type elements stay shared with this spline.
				T[] cp = new T[this._controlPoints.Length];
				this._controlPoints.CopyTo(cp, 0);
				return cp;
			}
		}
		#endregion AccessorsAndMutators

		#region ICollection Members
		/// <summary>
		/// Enumerator for the set of <code>IControlPoint</code> within this <code>BSpline1p</code>.
		/// </summary>
		public virtual System.Collections.Generic.IEnumerator<T> GetEnumerator()
		{
			// Enumerates a snapshot list, so assignments through the indexer after this call are
			// not seen by the returned enumerator.
			List<T> collection = new List<T>();
			foreach (T cp in this._controlPoints)
			{
				collection.Add(cp);
			}
			return collection.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _controlPoints.GetEnumerator();
		}
		#endregion ICollection Members



        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable kv;
            // If the knot vector entry is absent, the existing basis function and control points
            // are kept unchanged.
            if (reader.ReadAndCreateInstance("KnotVector", out kv))
            {
                _basisFunction = new BasisFunction((KnotVector)kv);
                // The array length comes from the deserialized knot vector. If the stored
                // collection is shorter, trailing elements stay default(T); if it is longer,
                // CopyTo throws.
                this._controlPoints = new T[this._basisFunction.ControlPointCount];
                IList<T> tmp = new List<T>();
                if (SerializationHelper.ReadGenericCollection<T>(reader, "ControlPoints", tmp))
                {
                    tmp.CopyTo(_controlPoints, 0);
                }
            }
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The knot vector is written first because reading needs it to size the control point
            // array.
            writer.WriteSerializableInstance("KnotVector", _basisFunction.KnotVector);
            SerializationHelper.WriteGenericCollection<T>(writer, "ControlPoints", this._controlPoints);
        }
    }
}
