/*
 * Holds an array of doubles, indexed by one, two or three subscripts, in a single flat buffer
 * whose first subscript varies fastest. The dimensions are copied at construction, and the buffer
 * length is Size(), their product. Each indexer checks that its subscript count equals the rank
 * before mapping the subscripts through Index, and each setter raises the
 * persistable-state-changed notification. Slice and the Matrix property copy values out into new
 * objects. Persistence writes rank, dimensions and data in that order, and reading accepts
 * dimensions or data only when their count fits the rank and shape already in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;

namespace FenleLio.Math
{
    //Can't test because the Tensor serializer won't write the _dimensions member for some reason. Maybe because it's not a primitive type?
    [NoAutoRoundTripTestAttribute]
    public class Tensor : PersistableBase
    {
        /// <summary>
        /// Leaves _rank at its default and _dimensions and _data null until they are assigned, for
        /// example by DeserializeSimpleTypeMembers.
        /// </summary>
        protected Tensor()
        {
        }

        public Tensor(TensorRank rank, int[] dimensions)
        {
            _rank = rank;
            if (dimensions == null)
            {
                throw new ArgumentNullException("dimensions", "The array dimensions can not be null");
            }
            // The enum's integer value is compared with the dimension count, so this relies on
            // each TensorRank value equaling its number of subscripts.
            if ((int)_rank != dimensions.Length)
            {
                throw new ArgumentOutOfRangeException("dimensions", "The array dimensions must contain the required number of elements for the corresponding rank.");
            }
            // Copying keeps later writes to the caller's array from changing the shape or
            // desynchronizing it from _data's length.
            _dimensions = new int[dimensions.Length];
            int index = 0;
            foreach (int i in dimensions)
            {
                _dimensions[index++] = i;
            }
            // For example, dimensions {2, 3, 4} give 24 zero-initialized entries.
            _data = new double[Size()];
        }

        public Tensor(TensorRank rank, int[] dimensions, double diagonalValue)
        {
            _rank = rank;
            if (dimensions == null)
            {
                throw new ArgumentNullException("dimensions", "The array dimensions can not be null");
            }
            if ((int)_rank != dimensions.Length)
            {
                throw new ArgumentOutOfRangeException("dimensions", "The array dimensions must contain the required number of elements for the corresponding rank.");
            }
            // The rank test comes first, so || short-circuits before dimensions[1] is read from a
            // one-element array.
            if ((int)rank < 2 || dimensions[0] != dimensions[1])
            {
                throw new ArgumentOutOfRangeException("dimensions", "The first two dimensions must be the same.");
            }
            _dimensions = new int[dimensions.Length];
            int index = 0;
            foreach (int i in dimensions)
            {
                _dimensions[index++] = i;
            }
            _data = new double[Size()];
            // Rank Two sets entries (i, i); rank Three sets (i, i, k) for every k, making each
            // slice along the third subscript a diagonal matrix. All other entries stay 0, and
            // each write raises the change notification.
            switch (_rank)
            {
                case TensorRank.Two:
                    for (int i = 0; i < _dimensions[0]; ++i)
                    {
                        this[i, i] = diagonalValue;
                    }
                    break;

                case TensorRank.Three:
                    for (int k = 0; k < _dimensions[2]; ++k)
                    {
                        for (int i = 0; i < _dimensions[0]; ++i)
                        {
                            this[i, i, k] = diagonalValue;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Deep copy into fresh dimension and data arrays, so the copy and rhs can change
        /// independently.
        /// </summary>
        public Tensor(Tensor rhs)
        {
            _rank = rhs._rank;
            _dimensions = new int[rhs._dimensions.Length];

            int index = 0;

            foreach (int i in rhs._dimensions)
            {
                _dimensions[index++] = i;
            }

            // rhs's data length can differ from its dimensions when deserialization replaced the
            // dimensions but rejected the data.
            if (Size() != rhs._data.Length)
            {
                throw new System.ArgumentOutOfRangeException("Internal size discrepencies");
            }

            _data = new double[rhs._data.Length];
            index = 0;

            foreach (double d in rhs._data)
            {
                _data[index++] = d;
            }
        }

        //Careful: this will make either a vector or a matrix, not a tensor
        public Tensor Slice(int index)
        {
            // Fixes the last subscript at index. A rank-two tensor yields that column as a
            // rank-one tensor of length d0, and a rank-three tensor yields the d0×d1 matrix at
            // that third subscript.
            if ((int)_rank < 2)
            {
                throw new ArgumentOutOfRangeException("Rank", "Tensor rank must be 2 or greater.");
            }
            Tensor tSlice = null;
            int[] tempDims = null;

            switch (_rank)
            {
                case TensorRank.Two:
                    tempDims = new[] { _dimensions[0] };
                    tSlice = new Tensor(TensorRank.One, tempDims);
                    for (int i = 0; i < _dimensions[0]; ++i)
                    {
                        tSlice[i] = this[i, index];
                    }
                    break;

                case TensorRank.Three:
                    tempDims = new[] { _dimensions[0], _dimensions[1] };
                    tSlice = new Tensor(TensorRank.Two, tempDims);
                    for (int i = 0; i < _dimensions[0]; ++i)
                    {
                        for (int j = 0; j < _dimensions[1]; ++j)
                        {
                            tSlice[i, j] = this[i, j, index];
                        }
                    }
                    break;
            }

            return tSlice;
        }

        /// <summary>
        /// Permutation sign for any three distinct integers, not only 0–2. mid is the value that
        /// follows the minimum in the cyclic order i→j→k→i, and when that value is the maximum the
        /// order is reversed. Example (1, 2, 3): min = i and mid = j = 2 ≠ 3, so 1; (1, 3, 2): mid
        /// = j = 3 = max, so −1. Any repeated value gives 0.
        /// </summary>
        public static int AlternatingTensor(int i, int j, int k)
        {
            if (i == j || i == k || j == k)
            {
                return 0;
            }
            int min = System.Math.Min(i, j);
            min = System.Math.Min(min, k);
            int max = System.Math.Max(i, j);
            max = System.Math.Max(max, k);
            int mid = min == i ? j : min == j ? k : min == k ? i : int.MaxValue;
            return mid == max ? -1 : 1;
        }

        public static int KroneckerDelta(int i, int j)
        {
            return i == j ? 1 : 0;
        }

        public double this[int i]
        {
            get
            {
                // For rank one the subscript is the buffer position itself. A rank mismatch throws
                // IndexOutOfRangeException, the same type as an out-of-range subscript.
                if (_rank != TensorRank.One)
                {
                    throw new System.IndexOutOfRangeException("Tensor rank not compatible with this indexer.");
                }
                return _data[i];
            }
            set
            {
                if (_rank != TensorRank.One)
                {
                    throw new System.IndexOutOfRangeException("Tensor rank not compatible with this indexer.");
                }
                _data[i] = value;
                RaiseNotifyPersistableStateChanged();
            }
        }
        public double this[int i, int j]
        {
            get
            {
                if (_rank != TensorRank.Two)
                {
                    throw new System.IndexOutOfRangeException("Tensor rank not compatible with this indexer.");
                }
                return _data[Index(i, j)];
            }
            set
            {
                if (_rank != TensorRank.Two)
                {
                    throw new System.IndexOutOfRangeException("Tensor rank not compatible with this indexer.");
                }
                _data[Index(i, j)] = value;
                RaiseNotifyPersistableStateChanged();
            }
        }
        public double this[int i, int j, int k]
        {
            get
            {
                if (_rank != TensorRank.Three)
                {
                    throw new System.IndexOutOfRangeException("Tensor rank not compatible with this indexer.");
                }
                return _data[Index(i, j, k)];
            }
            set
            {
                if (_rank != TensorRank.Three)
                {
                    throw new System.IndexOutOfRangeException("Tensor rank not compatible with this indexer.");
                }
                _data[Index(i, j, k)] = value;
                RaiseNotifyPersistableStateChanged();
            }
        }

        public Matrix Matrix
        {
            get
            {
                Matrix retVal = null;
                switch (_rank)
                {
                    case TensorRank.One:
                        {
                            // A rank-one tensor becomes a d0×1 column matrix; any rank other than
                            // one or two throws.
                            retVal = new Matrix(_dimensions[0], 1);
                            for (int i = 0; i < _dimensions[0]; ++i)
                            {
                                retVal[i, 0] = this[i];
                            }
                        }
                        break;
                    case TensorRank.Two:
                        {
                            retVal = new Matrix(_dimensions[0], _dimensions[1]);
                            for (int i = 0; i < _dimensions[0]; ++i)
                            {
                                for (int j = 0; j < _dimensions[1]; ++j)
                                {
                                    retVal[i, j] = this[i, j];
                                }
                            }
                        }
                        break;

                    default:
                        throw new System.ArgumentOutOfRangeException("Rank", "Tensor rank must be 2 or 1.");
                }

                return retVal;
            }
        }

        public int[] Dimensions
        {
            // Returns the internal array rather than a copy, so writing into it changes how Index
            // and Size read the existing buffer.
            get { return _dimensions; }
        }
        public TensorRank Rank
        {
            get { return _rank; }
        }

        internal int Index(int i, int j)
        {
            // Column-major layout with i varying fastest. With dimensions {3, 4}, (2, 1) maps to
            // 1·3 + 2 = 5. Subscripts are not checked one by one, and only the final position is
            // bounds-checked by the array.
            return j * _dimensions[0] + i;
        }

        internal int Index(int i, int j, int k)
        {
            // Each k layer spans d0·d1 entries. With {2, 3, 4}, (1, 2, 3) maps to 3·6 + 2·2 + 1 =
            // 23, the last of 24 entries.
            return k * _dimensions[1] * _dimensions[0] + j * _dimensions[0] + i;
        }
        internal int Size()
        {
            // Multiplies the first (int)_rank dimensions, starting from d0, so _dimensions must
            // already be set.
            int retVal = _dimensions[0];
            for (int i = 1; i <(int)_rank; ++i)
            {
                retVal *= _dimensions[i];
            }
            return retVal;
        }

        TensorRank _rank;
        int[] _dimensions;
        double[] _data;

        #region Persistence
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            TensorRank tempRank = TensorRank.One;
            // Each field is replaced only when the reader reports success; otherwise the current
            // value is kept.
            if (reader.ReadValue<TensorRank>("tensorRank", out tempRank))
            {
                _rank = tempRank; 
            }

            List<int> tempDims = new List<int>();
            if (reader.ReadValueCollection<int>("dimensions", tempDims))
            {
                // The count is checked against the rank just read, so rank has to be read before
                // dimensions.
                if (tempDims.Count == (int)_rank)
                {
                    _dimensions = tempDims.ToArray();
                }
            }

            List<double> tempData = new List<double>();
            if (reader.ReadValueCollection<double>("data", tempData))
            {
                // Size() uses the rank and dimensions in place after the two steps above; on a
                // length mismatch the old buffer stays.
                if (tempData.Count == Size())
                {
                    _data = tempData.ToArray();
                }
            }
        }
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // Writes under the same names, and in the same order, that
            // DeserializeSimpleTypeMembers reads: rank, dimensions, data.
            writer.WriteValue<TensorRank>("tensorRank", _rank);
            writer.WriteValueCollection<int>("dimensions", _dimensions);
            writer.WriteValueCollection<double>("data", _data);
        }
        #endregion
    }
}
