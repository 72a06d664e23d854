namespace FenleLio.Math.Blossoming
{
    using System;
    using System.Collections.Generic;
    using global::FenleLio.Framework;

    /// <summary>
    /// This class represents the data points, or knots, that define a piecewise
    /// polynomial curve or surface in multi-dimensional space.  The first 0..dimension - 1
    /// indices represent the parametric dimensions.  The dimension index means that
    /// the knot net represents the range values in spline space, and the iDimension index
    /// of T tells which range value this knot net defines.  In addition, if T is an
    /// array where the dimensions of the array equal the dimension of the domain point
    /// (i.e. parameter values), then a single KnotNet can represent a multi-dimensional
    /// piecewise polynomial.  Hiding the actual data guarantees deep and shallow copying
    /// can happen in one place.
    /// </summary>
    /// <seealso cref="T:FenleLio.Math.KnotCurve"/>
    /// <seealso cref="T:FenleLio.Math.KnotCurveSpace"/>
    [NoAutoRoundTripTest]
    public class KnotNet<T> :
        LightWeightPersistableBase
        where T : IControlPoint<T>, new()
    {
        #region Member Variables

        /// <summary>
        /// This is the domain dimension, taken from the prototype control point. The net has
        /// _dimension + 1 rows and _degree columns.
        /// </summary>
        private int _dimension;
        private int _degree;
        private T[,] _knotNetArray;
        /// <summary>
        /// A default T is used only to read the dimension and to make knots through SetRangeValues.
        /// </summary>
        private T _prototype;

        #endregion // Member Variables

        #region Constructors

        /// <summary>
        /// Assumes degree = 1 and domain dimension = 1.
        /// </summary>
        public KnotNet()
        {
            _prototype = new T();
            // A T whose default instance has dimension 0 gives a net with a single row.
            _dimension = _prototype.Dimension;
            _degree = 1;
            AllocateArray();
            // For now, we assume a null initialized knot net is the linear
            // evaluation basis.  These knot points are (0,1) in each
            // row.
            var affine = new double[_dimension];
            // Row iRow gets the unit point along axis iRow. The last row, where iRow equals
            // _dimension, matches no axis and so gets the origin. Every column in a row holds the
            // same knot.
            for (int iRow = 0; iRow <= _dimension; ++iRow)
            {
                for (int iDimension = 0; iDimension < _dimension; ++iDimension)
                {
                    affine[iDimension] = (iDimension == iRow) ? 1 : 0;
                }
                for (int iDegree = 0; iDegree < _degree; ++iDegree)
                {
                    _knotNetArray[iRow, iDegree] = _prototype.SetRangeValues(affine);
                }
            }
        }

        public KnotNet(int degree)
        {
            _prototype = new T();
            _dimension = _prototype.Dimension;
            _degree = degree;
            AllocateArray();
            // For now, we assume a null initialized knot net is the linear
            // evaluation basis.  These knot points are (0,1) in each
            // row.
            var affine = new double[_dimension];
            for (int iRow = 0; iRow <= _dimension; ++iRow)
            {
                for (int iDimension = 0; iDimension < _dimension; ++iDimension)
                {
                    affine[iDimension] = (iDimension == iRow) ? 1 : 0;
                }
                for (int iDegree = 0; iDegree < _degree; ++iDegree)
                {
                    _knotNetArray[iRow, iDegree] = _prototype.SetRangeValues(affine);
                }
            }
        }

        /// <summary>
        /// Create the knot net that will evaluate the KnotVector at
        /// the specified interval.
        /// </summary>
        /// <param name="knotVector"></param>
        /// <param name="interval"></param>
        public KnotNet(KnotVector knotVector, int interval)
        {
            _prototype = new T();
            // This reads only a one-dimensional domain from the knot vector, so the net has
            // exactly two rows.
            if (_prototype.Dimension != 1)
            {
                throw new InvalidOperationException(
                    "This constructor assumes a 1-D domain point.");
            }
            _dimension = _prototype.Dimension;
            _degree = knotVector.Degree;
            AllocateArray();

            IList<double> knots = knotVector.CreateKnotList();
            double[] values30 = new double[_prototype.Dimension];
            double[] values31 = new double[_prototype.Dimension];
            // For interval k and degree d, column i takes the left knot at d+k-i and the right
            // knot at d+k+1+i. With d=2 and k=0, the columns are (t2,t3) and (t1,t4). The knot
            // list must therefore hold at least 2d+k+1 entries.
            int ipao = _degree + interval;
            for (int i = 0; i < _degree; ++i)
            {
                for (int j = 0; j < _dimension; ++j)
                {
                    values30[j] = knots[ipao - i];
                    values31[j] = knots[ipao + 1 + i];
                }
                _knotNetArray[0, i] = _prototype.SetRangeValues(values30);
                _knotNetArray[1, i] = _prototype.SetRangeValues(values31);
            }
        }

        public KnotNet(KnotNet<T> other)
            : this(other.Degree)
        {
            AllocateArray();
            for (int iDimension = 0; iDimension <= _dimension; ++iDimension)
            {
                for (int iDegree = 0; iDegree < _degree; ++iDegree)
                {
                    // Knots are copied by reference; the two nets share the same T instances.
                    _knotNetArray[iDimension, iDegree] = other._knotNetArray[iDimension, iDegree];
                }
            }
        }

        private void AllocateArray()
        {
            _knotNetArray = new T[_dimension + 1, _degree];
            // Initialize has no effect on the element values, so reference-type entries stay null
            // until they are set.
            _knotNetArray.Initialize();
        }

        #endregion // Constructors

        #region Properties

        public int Dimension
        {
            get { return _dimension; }
        }

        public int Degree
        {
            get { return _degree; }
        }

        #endregion // Properties

        #region Methods

        public void SetKnot(int iDimension, int iDegree, T knot)
        {
            if ((iDimension < 0) || (iDimension > _dimension))
            {
                throw new IndexOutOfRangeException("Dimension index is out of range");
            }
            if ((iDegree < 0) || (iDegree >= _degree))
            {
                throw new IndexOutOfRangeException("Degree index is out of range");
            }
            _knotNetArray[iDimension, iDegree] = knot;
        }

        public void SetKnot(int iDimension, IList<T> knotRow)
        {
            if ((iDimension < 0) || (iDimension > _dimension))
            {
                throw new IndexOutOfRangeException("Dimension index is out of range");
            }
            if (knotRow.Count != _degree)
            {
                throw new IndexOutOfRangeException(
                    "Knot row must have degree number of elements");
            }
            for (int i = 0; i < knotRow.Count; ++i)
            {
                _knotNetArray[iDimension, i] = knotRow[i];
            }
        }

        /// <summary>
        /// Where the multi-index represents a position in knot net degree space,
        /// this method returns the set of control points that define the basis
        /// whose tensor product defines the coefficient induced by the
        /// basis of the multi-index.  In the special case of the evaluation
        /// basis, we return an array whose last _dimension + 1 control points
        /// will evaluate to the point in spline space.
        /// </summary>
        /// <param name="multiIndex"></param>
        /// <returns></returns>
        public T[] EvaluationBasis(MultiIndex multiIndex)
        {
            if (multiIndex.Degree > _degree)
            {
                throw new ArgumentException(
                    "Multi-index degree cannot exceed the knot net degree");
            }
            if (multiIndex.Dimension != _dimension)
            {
                throw new ArgumentException(
                    "Multi-index dimension does not match the knot net degree");
            }
            var tensorProductBasis = new T[_dimension + 1];
            // multiIndex[i] picks the column for row i, and each entry must be less than _degree
            // or the array index throws.
            for (int i = _dimension; i >= 0; --i)
            {
                tensorProductBasis[i] = _knotNetArray[i, multiIndex[i]];
            }
            return tensorProductBasis;
        }

        /// <summary>
        /// Returns the tensor product basis for this knot net and
        /// multi-index.  The opposite of EvaluationBasis.  This method
        /// is useful for reducing knot nets using the BlossomEvaluation
        /// method.
        /// </summary>
        /// <param name="multiIndex"></param>
        /// <returns></returns>
        public T[] BasisTensor(MultiIndex multiIndex)
        {
            // The multi-index entries must add up to _degree exactly. A smaller total leaves
            // trailing default entries, and a larger one overflows the array.
            var tensorBasis = new T[_degree];
            int index = 0;
            for (int i = _dimension; i >= 0; --i)
            {
                for (int j = 0; j < multiIndex[i]; ++j)
                {
                    tensorBasis[index++] = _knotNetArray[i, j];
                }
            }
            return tensorBasis;
        }

        /// <summary>
        /// Assumes the lower triangular design of the knot net when
        /// deciding the control points in the sub net.  This allows
        /// us to build and evaluate a lower degree knot net.
        /// </summary>
        /// <param name="degree"></param>
        /// <returns></returns>
        public KnotNet<T> GetSubNet(int degree)
        {
            // A degree of 0 is allowed and yields a net with no columns.
            if (degree < 0 || degree > _degree)
            {
                throw new ArgumentException(
                    "Degree of subnet must be greater than zero and equal or less than this knot net's degree");
            }
            // The sub net takes the leading columns from each row, so columns of a lower degree
            // must already be valid on their own.
            var knotNet = new KnotNet<T>(degree);
            for (int iDimension = 0; iDimension <= _dimension; ++iDimension)
            {
                for (int iDegree = 0; iDegree < degree; ++iDegree)
                {
                    knotNet._knotNetArray[iDimension, iDegree] =
                        _knotNetArray[iDimension, iDegree];
                }
            }
            return knotNet;
        }

        protected void CheckItemForPersistence(Object obj, String name)
        {
            if (obj != null &&
                !RoundTrip.CanRoundTrip(obj.GetType()) && !(obj is IFenleLioSerializable))
            {
                throw new InvalidOperationException(name + " is not persistable");
            }
        }

        #endregion // Methods

        #region IPersistable Methods

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            int value;
            if (reader.ReadValue("dimension", out value))
            {
                _dimension = value;
            }
            if (reader.ReadValue("degree", out value))
            {
                _degree = value;
            }
            // The array is rebuilt with the dimension and degree read back, so every knot is
            // default until the knotNetArray values fill it.
            AllocateArray();
            // The prototype decides the persistence path, since the freshly allocated array
            // holds only default entries at this point.
            CheckItemForPersistence(_prototype, "_knotNetArray");
            if (RoundTrip.CanRoundTrip(_prototype.GetType()))
            {
                // The array is stored flattened in row-major order, row by row across degree. This
                // order must match SerializeSimpleTypeMembers.
                T[] flattened = new T[(_dimension + 1) * _degree];
                if (SerializationHelper.ReadValueArray(reader, "knotNetArray", out flattened))
                {
                    int index = 0;
                    for (int iDimension = 0; iDimension <= _dimension; ++iDimension)
                    {
                        for (int iDegree = 0; iDegree < _degree; ++iDegree)
                        {
                            _knotNetArray[iDimension, iDegree] = flattened[index++];
                        }
                    }
                }
            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("dimension", _dimension);
            writer.WriteValue("degree", _degree);
            CheckItemForPersistence(_knotNetArray[0, 0], "_knotNetArray");
            if (RoundTrip.CanRoundTrip(_knotNetArray[0, 0].GetType()))
            {
                T[] flattened = new T[(_dimension + 1) * _degree];
                int index = 0;
                for (int iDimension = 0; iDimension <= _dimension; ++iDimension)
                {
                    for (int iDegree = 0; iDegree < _degree; ++iDegree)
                    {
                        flattened[index++] = _knotNetArray[iDimension, iDegree];
                    }
                }
                writer.WriteValueCollection("knotNetArray", flattened);
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            // Element types that cannot round-trip take this compound path instead of the simple
            // path. The writer and reader must choose the same branch.
            if (!RoundTrip.CanRoundTrip(_prototype.GetType()))
            {
                List<IFenleLioSerializable> list = new List<IFenleLioSerializable>((_dimension + 1) * _degree);
                if (SerializationHelper.ReadGenericCollection(reader, "knotNetArray", list))
                {
                    int index = 0;
                    for (int iDimension = 0; iDimension <= _dimension; ++iDimension)
                    {
                        for (int iDegree = 0; iDegree < _degree; ++iDegree)
                        {
                            _knotNetArray[iDimension, iDegree] = (T)list[index++];
                        }
                    }
                }
            }
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            if (!RoundTrip.CanRoundTrip(_knotNetArray[0, 0].GetType()))
            {
                List<IFenleLioSerializable> list = new List<IFenleLioSerializable>((_dimension + 1) * _degree);
                for (int iDimension = 0; iDimension <= _dimension; ++iDimension)
                {
                    for (int iDegree = 0; iDegree < _degree; ++iDegree)
                    {
                        list.Add((IFenleLioSerializable)_knotNetArray[iDimension, iDegree]);
                    }
                }
                SerializationHelper.WriteGenericCollection(writer, "knotNetArray", list);
            }
        }

        #endregion // IPersistable Methods
    }
}
