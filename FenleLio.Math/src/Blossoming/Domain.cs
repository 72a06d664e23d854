/*
 * Describes a simplex by its dimension + 1 corner points and converts points to barycentric
 * coordinates against it. The corners are stored as columns of a square basis matrix whose first
 * row is all ones and whose other rows hold the corner coordinates, and the matrix determinant is
 * kept in _denom. GetBarycentricCoordinates solves for the weights with Cramer's rule: each weight
 * is the determinant of the matrix with one column replaced by the point, divided by _denom. A
 * zero-valued prototype point lets CreateDomainPoint and the indexer produce points of the right
 * type. Serialization stores only the prototype's type and the matrix, and dimension, determinant
 * and prototype are rebuilt afterwards.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math.Blossoming
{
    public class Domain<T>: LightWeightPersistableBase, IDomain<T>
        where T : IControlPoint<T>, new()
    {
        private Domain()
        {
        }

        /// <summary>
        /// Creates a domain of the given dimension with the zero point as prototype; only the first
        /// matrix row is set to ones here, and _denom keeps its initial 1.0 because no determinant
        /// is taken.
        /// </summary>
        public Domain(int dimension)
            : this()
        {
            _prototype = new T();
            double[] mt = new double[dimension];
            mt.Initialize();
            _prototype = _prototype.SetRangeValues(mt);
            _dimension = dimension;
            _basisMatrix = new Matrix(_dimension + 1, _dimension + 1, 1.0);
            for (int row = 0; row <= _dimension; ++row)
            {
                _basisMatrix[0, row] = 1.0;
            }
        }

        /// <summary>
        /// Each basis point becomes one matrix column: 1 in row 0 followed by the point's
        /// coordinates. With dimension 1 and points 0 and 2 the matrix is [[1,1],[0,2]], with
        /// determinant 2.
        /// </summary>
        public Domain(IList<T> basisPts)
            : this()
        {
            _prototype = new T();
            // The prototype is made from the first point through SetRangeValues with all-zero
            // coordinates.
            double[] mt = new double[basisPts[0].Dimension];
            mt.Initialize();
            _prototype = basisPts[0].SetRangeValues(mt);
            // The dimension comes from the prototype's coordinate count, not from a parameter.
            _dimension = _prototype.GetRangeValues().Count;
            _basisMatrix = new Matrix(_dimension+1, _dimension+1, 1.0);
            // There must be exactly dimension + 1 points, one per matrix column.
            if (basisPts.Count != _dimension+1)
            {
                throw new ArgumentException("Number of basis points does not match the points' dimension");
            }
            double[] values = new double[_dimension+1];
            values[0] = 1.0;

            for (int i = 0; i < basisPts.Count; ++i)
            {
                int index = 1;
                foreach (double val in basisPts[i].GetRangeValues())
                {
                    values[index++] = val;
                }
                _basisMatrix.SetColumn(i, values);
            }
            // A zero determinant means the points are affinely dependent, for example three points
            // on one line in 2D, and the Cramer's rule division in GetBarycentricCoordinates would
            // then be by zero.
            _denom = _basisMatrix.Determinant;
            if (MathUtil.IsZero(_denom))
            {
                throw new ArgumentException("Specified basis points do not form a basis");
            }
        }

        /// <summary>
        /// Copies another domain through its interface: the prototype comes from
        /// other.CreateDomainPoint with zeros, and the determinant is recomputed from the copied
        /// matrix.
        /// </summary>
        public Domain(IDomain<T> other)
            : this()
        {
            _dimension = other.Dimension;
            double[] t = new double[_dimension];
            t.Initialize();
            _prototype = other.CreateDomainPoint(t);
            _basisMatrix = new Matrix(other.BasisMatrix);
            _denom = _basisMatrix.Determinant;
        }

        #region IDomain<T> Members

        /// <summary>
        /// Makes a point of the prototype's type from exactly dimension values.
        /// </summary>
        public T CreateDomainPoint(IList<double> domainValues)
        {
            if (domainValues.Count != _dimension)
            {
                throw new ArgumentException("List must have the same number of values as the domain's dimension.", "domainValues");
            }
            return _prototype.SetRangeValues(domainValues);
        }

        /// <summary>
        /// Builds the point's homogeneous column, its Flavor followed by its coordinates, and
        /// solves with Cramer's rule; since row 0 of the matrix is all ones, the weights sum to the
        /// Flavor. With corners 0 and 2 and point 0.5 of flavor 1, column 0 replaced gives
        /// determinant 1.5 (weight 0.75) and column 1 gives 0.5 (weight 0.25); check: 0.75·0 +
        /// 0.25·2 = 0.5.
        /// </summary>
        public double[] GetBarycentricCoordinates(T domainPt)
        {

            double[] dv = new double[_dimension+1];
            dv[0] = domainPt.Flavor;
            int index = 1;
            foreach (double d in domainPt.GetRangeValues())
            {
                dv[index++] = d;
            }

            Matrix matrix = new Matrix(_basisMatrix);
            double[] retVal = new double[_dimension + 1];
            for (int i = 0; i <= _dimension; ++i )
            {
                // we want to create a matrix that is the basis matrix with column i set to the
                // appropriate data (the normalized 1, x, y, z, ... for the remaining rows.) then
                // find each of its determinants divided by the determinant of the base matrix
                matrix.SetColumn(i, dv);
                retVal[i] = matrix.Determinant/_denom;
                // Column i is restored before the next column is replaced; after the last column
                // the working matrix is dropped, so no restore is needed.
                if (i < _dimension)
                {
                    matrix.SetColumn(i, _basisMatrix.ExtractColumn(i));
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns corner index by reading rows 1 to dimension of that matrix column, skipping the
        /// row of ones.
        /// </summary>
        public T this[int index]
        {
            get 
            {
                T retVal = (T) _prototype.Clone();
                double[] domArray = new double[_dimension];
                int i = 0;
                for (int row = 1; row <= _dimension; ++row)
                {
                    domArray[i++] = _basisMatrix[row, index];
                }
                return retVal.SetRangeValues(domArray);
            }
        }

     #endregion

        #region IFenleLioSerializable Members


        /// <summary>
        /// Only the prototype's concrete type is stored; when present, a default instance of that
        /// type replaces _prototype, and PostDeserialize later sets it to the zero point.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            Type type;
            reader.ReadValue("PrototypeType", out type);
            if (null != type)
            {
                SerializationHelper.CreateDefaultInstance<T>(ref _prototype, type);
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable serValue;
            if (reader.ReadAndCreateInstance("BasisMatrix", out serValue))
            {
                _basisMatrix = (Matrix)serValue;
            }
            // Dimension and determinant are not stored but rebuilt from the matrix, which has
            // dimension + 1 columns.
            _dimension = (_basisMatrix.Columns - 1);
            _denom = _basisMatrix.Determinant;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("PrototypeType", _prototype != null ? _prototype.GetType() : null);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("BasisMatrix",_basisMatrix);
        }

        /// <summary>
        /// Resets the prototype to the zero point of the dimension that
        /// DeserializeCompoundTypeMembers derived from the basis matrix.
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            if (null != _prototype)
            {
                double[] mt = new double[_dimension];
                mt.Initialize();
                _prototype = _prototype.SetRangeValues(mt);
            }
        }

        #endregion

        private int _dimension;
        private Matrix _basisMatrix;
        private double _denom = 1.0;
        private T _prototype = new T();

        public int Dimension { get { return _dimension; } }

        /// <summary>
        /// Same Cramer's rule as the point overload, but the caller supplies the whole homogeneous
        /// column with its leading entry, so the length must be dimension + 1.
        /// </summary>
        public double[] GetBarycentricCoordinates(double[] ptValues)
        {
            if (ptValues.Length != _dimension+1)
            {
                throw new ArgumentException("Array of ptValues has the wrong length");
            }

            Matrix matrix = new Matrix(_basisMatrix);
            double[] retVal = new double[_dimension+1];
            for (int i = 0; i <= _dimension; ++i)
            {
                // we want to create a matrix that is the basis matrix with column i set to the
                // appropriate data (the normalized 1, x, y, z, ... for the remaining rows.) then
                // find each of its determinants divided by the determinant of the base matrix
                matrix.SetColumn(i, ptValues);
                retVal[i] = matrix.Determinant / _denom;
                if (i < _dimension)
                {
                    matrix.SetColumn(i, _basisMatrix.ExtractColumn(i));
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns a new Matrix built from the basis matrix rather than the field itself.
        /// </summary>
        public IMatrix BasisMatrix { get { return new Matrix(_basisMatrix); } }
    }
}
