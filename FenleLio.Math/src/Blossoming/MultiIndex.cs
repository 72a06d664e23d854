using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;

namespace FenleLio.Math.Blossoming
{
    ///<summary>
    /// A multi-index
    ///</summary>
    public class MultiIndex: IComparable, IEnumerable<int>
    {
        /// <summary>
        /// The entries of _indices are meant to sum to _degree. IsFirstIndex and IsLastIndex each
        /// test a single entry and are only correct while that holds.
        /// </summary>
        int _dimension;
        int _degree;
        int[] _indices;

        /// <summary>
        /// Initialize MultiIndex to 1st  1 dimension, degree 1
        /// </summary>
        public MultiIndex()
        {
            // Dimension 1, degree 1 gives two entries, starting at [1, 0].
            _dimension = 1;
            _degree = 1;
            _indices = new int[_dimension + 1];
            FirstIndex();
        }
        /// <summary>
        /// Initialize MultiIndex to 1st combination of parameters
        /// </summary>
        /// <param name="dimension">Number of dimensions >= 1</param>
        /// <param name="degree">Degree of polynomial >= 1</param>
        /// <param name="lastIndex">Initialize to last index if true; otherwise initialize to the first index if false.</param>
        public MultiIndex(int dimension, int degree, bool lastIndex = false)
        {
            _dimension = dimension;
            _degree = degree;
            _indices = new int[dimension + 1];  // [0] is the fastest changing index.
            if (lastIndex)
                LastIndex();
            else
                FirstIndex();
        }

        /// <summary>
        /// Cloning an int array copies the values, so stepping the copy with NextIndex or
        /// PreviousIndex leaves the source unchanged. GetCombinations depends on this.
        /// </summary>
        public MultiIndex(MultiIndex other)
        {
            _dimension = other._dimension;
            _degree = other._degree;
            _indices = (int[])other._indices.Clone();
        }
        /// <summary>
        /// Initialize to a specific multi-index
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="degree"></param>
        /// <param name="indices"></param>
        public MultiIndex(int dimension, int degree, IList<int> indices)
        {
            // A multi-index of dimension d has d + 1 entries, e.g. [1, 0, 1] for dimension 2,
            // degree 2.
            if (indices.Count != dimension + 1)
                throw new System.ArgumentException("Number of indices is not equal to the dimension plus one.");

            _dimension = dimension;
            _degree = degree;

            _indices = new int[_dimension+1];
            _indices.Initialize();

            int norm = 0;
            for (int i = 0; i <= _dimension; i++)
            {
                // Entries are copied, so later changes to the caller's list do not reach this
                // index.
                _indices[i] = indices[i];
                norm += indices[i];
            }
            // The degree is not derived from the entries, so a supplied degree that disagrees with
            // them is rejected.
            if (norm != degree)
                throw new System.ArgumentException("Sum of indices does not equal the degree.");
        }
        /// <summary>
        /// The the first multi-index in a dimension-order.
        /// </summary>
        /// <param name="dimension">Dimension</param>
        /// <param name="degree">Degree</param>
        /// <returns></returns>
        public static MultiIndex FirstIndex(int dimension, int degree)
        {
            return new MultiIndex(dimension, degree, false);
        }
        /// <summary>
        /// The last multi-index in a dimension-order.
        /// </summary>
        /// <param name="dimension">Dimension</param>
        /// <param name="degree">Degree</param>
        /// <returns></returns>
        public static MultiIndex LastIndex(int dimension, int degree)
        {
            return new MultiIndex(dimension, degree, true);
        }
        /// <summary>
        /// Creates the last index of a p-slice
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="degree"></param>
        /// <param name="p"></param>
        /// <param name="q"></param>
        public static MultiIndex LastSliceIndex(int dimension, int degree, int p, int q)
        {
            if (p < 0 || p > dimension)
                throw new ArgumentException("p must be in the range from 0 to dimension");
            if (q < 1 || q > degree)
                throw new ArgumentException("q must be in the range from 1 to degree");

            MultiIndex sliceIndex = new MultiIndex(dimension, degree);
            // Clears the degree that the constructor placed in entry 0.
            sliceIndex._indices[0] = 0;
            // For p equal to dimension this yields [0, ..., degree - q, q], e.g. dimension 2,
            // degree 3, p 2, q 1 gives [0, 2, 1].
            sliceIndex._indices[p == dimension ? p-1 : dimension] = degree - q;
            sliceIndex._indices[p] = q;
            return sliceIndex;
        }

        /// <summary>
        /// Adds two multi-indicies and returns the resulting multi-index.
        /// </summary>
        /// <param name="m1"></param>
        /// <param name="m2"></param>
        /// <returns></returns>
        public static MultiIndex AddIndices(MultiIndex m1, MultiIndex m2)
        {
            // Entry-wise sum in which the degrees add, e.g. [1, 1, 0] + [0, 0, 1] = [1, 1, 1] of
            // degree 3. The constructor rechecks that the entries match that degree.
            if (m1._dimension != m2._dimension)
                throw new ArgumentException("Dimensions of the two multi-indices do not match.");

            int[] indices= new int[m1._dimension + 1];
            for (int i = 0; i <= m1._dimension ; i++)
            {
                indices[i] = m1._indices[i] + m2._indices[i];
            }
            return new MultiIndex(m1._dimension, m1._degree + m2._degree, indices);
        }

        public static MultiIndex CreateUnitMultiIndex(int dimension, int unityIndex)
        {
            // unityIndex selects one of the dimension + 1 entries and the result has degree 1,
            // e.g. dimension 2, unityIndex 1 gives [0, 1, 0].
            if (unityIndex < 0 || unityIndex > dimension)
                throw new IndexOutOfRangeException();

            int[] indices = new int[dimension + 1];

            indices.Initialize();
            indices[unityIndex] = 1;

            return new MultiIndex(dimension, 1, indices);
        }
        /// <summary>
        /// Enumerator to iterate through multi-indicies
        /// </summary>
        /// <param name="dimension">Number of dimensions</param>
        /// <param name="degree">Degree of the polynomial</param>
        /// <param name="ascendingOrder">true for smaller to larger multi-indices; false otherwise</param>
        /// <returns></returns>
        public static IEnumerable<MultiIndex> GetCombinations(int dimension, int degree, bool ascendingOrder = true)
        {
            if (ascendingOrder)
            {
                // Ascending order starts at [degree, 0, ..., 0] and ends with [0, ..., 0, degree].
                // The loop test keeps NextIndex from being called on the last index.
                MultiIndex index = FirstIndex(dimension, degree);
                yield return new MultiIndex(index);
                while (!index.IsLastIndex)
                {
                    index.NextIndex();
                    yield return new MultiIndex(index);
                }
            }
            else // descending order
            {
                // Descending order stops once [degree, 0, ..., 0] is reached, so PreviousIndex is
                // never called on the first index.
                MultiIndex index = LastIndex(dimension, degree);
                yield return new MultiIndex(index);
                while (!index.IsFirstIndex)
                {
                    index.PreviousIndex();
                    yield return new MultiIndex(index);
                }

            }
        }
      
        /// <summary>
        /// Creates a dictionary that maps a multi-index to an array index
        /// </summary>
        /// <param name="dimension">Dimension</param>
        /// <param name="degree">Degree</param>
        /// <returns>Dictionary</returns>
        public static IDictionary<MultiIndex, int> CreateTriArrayIndexer(int dimension, int degree)
        {
            // There are C(dimension + degree, degree) multi-indices, e.g. 6 for dimension 2,
            // degree 2. The value only presizes the dictionary.
            int numElements = FenleLio.Framework.MathUtil.Combinations(dimension + degree, degree);
            int index = 0;
            Dictionary<MultiIndex, int> arrayIndexer = new Dictionary<MultiIndex, int>(numElements);
            // Positions follow ascending order, so they agree with GetOrdinalPosition and with
            // CompareTo.
            foreach (MultiIndex mIndex in GetCombinations(dimension, degree, true))
            {
                // The key is copied before insertion, so a stored key is never an instance that
                // the enumeration goes on to advance. A key whose entries changed would no longer
                // match its hash.
                arrayIndexer.Add(new MultiIndex(mIndex), index++);
            }
            return arrayIndexer;
        }

        /// <summary>
        /// The dimension of the multidimensional space
        /// </summary>
        public int Dimension
        {
            get { return _dimension; }
        }
        /// <summary>
        /// The degree of the polynomial
        /// </summary>
        public int Degree
        {
            get { return _degree; }
        }
        public int Norm
        {
            // Recomputed from the entries on every call. It differs from Degree only if the
            // entries do not sum to it.
            get { return _indices.Sum(); }
        }

    
        /// <summary>
        /// This multi-index with 1 added to its ith multi-index.
        /// </summary>
        /// <param name="index">index to add 1 to </param>
        /// <returns></returns>
        public MultiIndex PlusE(int index)
        {
            // Raises one entry and the degree together, e.g. [1, 0, 1].PlusE(1) = [1, 1, 1] of
            // degree 3. An index outside 0..dimension changes no entry, so the constructor's sum
            // check throws.
            int[] indices = new int[_dimension + 1];
            for (int i = 0; i <= _dimension; i++)
            {
                indices[i] = _indices[i] + (i == index ? 1 : 0);
            }
            return new MultiIndex(_dimension, _degree + 1, indices);  
        }
        /// <summary>
        /// This multi-index with 1 subtracted from its ith multi-index. 0's are floor's for the indices and the degree adjusts accordingly
        /// </summary>
        /// <param name="index">index to subtract 1 to </param>
        /// <returns></returns>
        public MultiIndex MinusE(int index)
        {
            // The degree is recomputed from the floored entries. [2, 0, 1].MinusE(0) gives [1, 0,
            // 1] of degree 2, while MinusE(1) returns the same entries with degree 3.
            int degree = 0;
            int[] indices = new int[_dimension + 1];
            for (int i = 0; i <= _dimension; i++)
            {
                indices[i] = System.Math.Max(_indices[i] - (i == index ? 1 : 0), 0);
                degree += indices[i];
            }
            return new MultiIndex(_dimension, degree, indices);
        }
        public int this[int index]
        {
            // Valid positions are 0 through Dimension, with no check beyond the array's own.
            get { return _indices[index]; }
        }
        #region IComparable Members

        public int CompareTo(object obj)
        {
            MultiIndex mIndex = obj as MultiIndex;
            if (mIndex == null)
                throw new ArgumentException("Comparison object could not be cast to a MultiIndex.");

            // Indices of different dimensions are ordered by dimension alone.
            if (mIndex.Dimension != Dimension)
            {
                if (mIndex.Dimension > _dimension)
                    return -1;
                else
                    return 1;
            }
            // Within one dimension the last entry is most significant and entry 0 least. For
            // dimension 2, degree 2 this sorts [2,0,0] < [1,1,0] < [0,2,0] < [1,0,1] < [0,1,1] <
            // [0,0,2], the same sequence NextIndex produces. Degree is not compared directly.
            for (int i = _dimension; i >= 0; i--)
            {
                if (mIndex[i] != _indices[i])
                {
                    if (mIndex[i] > _indices[i])
                        return -1;
                    else
                        return 1;
                }
            }
            return 0;
        }

        #endregion
        /// <summary>
        /// Overrides the default implementation.
        /// <note type="info">
        /// This is implemented to make this class usable as the key in a Dictionary.
        /// </note>
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj is MultiIndex)
            {
                MultiIndex mIndex = obj as MultiIndex;
                // Degree and dimension must match as well as every entry, which keeps Equals in
                // step with GetHashCode.
                if (_degree != mIndex._degree)
                    return false;
                if (_dimension != mIndex._dimension)
                    return false;
                for (int i=0; i <= _dimension; i++)
                {
                    if (_indices[i] != mIndex._indices[i])
                        return false;
                }
                return true;
            }
            else
                return false;
        }

        public override int GetHashCode()
        {
            // Treats the entries as digits in base degree + 1, with the last entry most
            // significant. [1, 0, 1] with degree 2 gives 1 + 0*3 + 1*9 = 10. For large dimension
            // or degree the int products wrap in the default unchecked context. The hash follows
            // the mutable entries, so an instance must not be stepped while it is a dictionary
            // key.
            int hashCode = 0;
            int multiplier = 1;
            for (int i = 0; i <= _dimension; i++)
            {
                hashCode += _indices[i] * multiplier;
                multiplier *= (_degree + 1);
            }
            return hashCode;
        }

        /// <summary>
        /// The 1st index in lexicographic order; e.g. [2, 0, 0] in 2 dimensions and degree 2; [2, 0, 0, 0] in 3 dimensions and degree 2.
        /// </summary>
        public void FirstIndex()
        {
            // Resets in place, with entry 0 taking the whole degree.
            _indices[0] = _degree;
            for (int i = 1; i <= _dimension; i++)
                _indices[i] = 0;
        }

        /// <summary>
        /// The last index in lexicographic order; e.g. [0, 0, 2] in 2 dimensions and degree 2; [0, 0, 0, 2] in 3 dimensions and degree 2.
        /// </summary>
        public void LastIndex()
        {
            for (int i = 0; i < _dimension; i++)
                _indices[i] = 0;
            _indices[_dimension] = _degree;
        }

        /// <summary>
        /// Transforms this MultiIndex into the next multi-index in lexographic order.
        /// </summary>
        /// <example>
        /// From [2, 0], NextIndex returns [1, 1]; from [1, 0], it returns [0, 1]
        /// </example>
        public void NextIndex()
        {
            // Finds the lowest nonzero entry. The loop only runs past the end when every entry is
            // zero. On the last index it stops at the final entry, and index + 1 is then out of
            // range, so callers test IsLastIndex first.
            int index = 0;

            // This algorithm works for any dimension---2, 3, 4, ..., > high-dimension space
            while (_indices[index] == 0)
            {
                index++;
                if (index > _dimension)
                    return; // hit the last index in dimension-order
            }
            // Entry 0 is assigned before entry index is cleared, because it reads that entry.
            // Example: [1, 1, 0] becomes [0, 2, 0], and [0, 2, 0] becomes [1, 0, 1].
            _indices[0] = _indices[index] - 1;
            _indices[index + 1]++;
            if (index != 0)
                _indices[index] = 0;
        }

        /// <summary>
        /// Inverse of NextIndex, e.g. [1, 0, 1] becomes [0, 2, 0]. On the first index the search
        /// runs past the last entry and throws, so callers test IsFirstIndex first.
        /// </summary>
        public void PreviousIndex()
        {
            // This is the reverse of NextIndex
            int index = 1;

            while (_indices[index] == 0)
                index++;

            // Reads entry 0 before it is cleared below.
            _indices[index - 1] = _indices[0] + 1;
            _indices[index]--;
            if (index != 1)
                _indices[0] = 0;
        }
        public bool IsFirstIndex
        {
            // Entry 0 equal to the degree implies that all other entries are zero, given the
            // entries sum to the degree.
            get { return _indices[0] == _degree; }
        }
        public bool IsLastIndex
        {
            get { return _indices[_dimension] == _degree; }
        }

        /// <summary>
        /// Transform this MultiIndex into the next multi-index in lexographic order, limited to those with p = 0 in the p-slice.
        /// </summary>
        /// <example>
        /// For p = 0, from [2, 0], NextIndex returns [1, 1]; from [1, 0], it returns [0, 1]
        /// </example>
        public void NextSliceIndex(int p)
        {
            // find the next index in with p = 0
            int index = p == 0 ? 1 : 0;
            while (_indices[index] == 0 || index == p)
            {
                index++;
                if (index >= _dimension)
                    return; // hit the last index in p-slice dimension-order
            }
            _indices[p == 0 ? 1 : 0] = _indices[index] - 1;
            _indices[index + 1 == p ? 2 : index  + 1]++;
            if (index != (p == 0 ? 1 : 0))
                _indices[index] = 0;
        }
        /// <summary>
        /// Transform this MultiIndex into the previous multi-index in lexographic order, limited to those with p = 0 in the p-slice.
        /// </summary>
        public void PreviousSliceIndex(int p)
        {
            // This is the reverse of NextSliceIndex
            int index2Start = p == 0 ? 1 : 0;
            int index2 = p <= 1 ? 2 : 1;

            while (_indices[index2] == 0 || index2 == p)
            {
                index2++;
                if (index2 > _dimension)
                    return; // hit the first index in the p-slice using dimension-order
            }
            _indices[index2 - 1 == p ? index2 - 2 : index2 - 1] = _indices[index2Start] + 1;
            _indices[index2]--;
            if (index2 != (p <= 1 ? 2 : 1))
                _indices[index2Start] = 0;
        }

        public bool IsFirstSliceIndex(int p, int q)
        {
            return p == 0 ? _indices[1] == _degree - q : _indices[0] == _degree - q;
        }

        public bool IsLastSliceIndex(int p, int q)
        {
            return p == _dimension  ? _indices[_dimension-1] == _degree - q : _indices[_dimension] == _degree - q;
        }
        /// <summary>
        /// The 0-based 'array position' of this multi-index in dimension-order of a multi-array.
        /// </summary>
        /// <returns>0-based array position</returns>
        public int GetOrdinalPosition()
        {
            // Linear walk over up to C(dimension + degree, degree) indices. The dictionary from
            // CreateTriArrayIndexer gives the same position by lookup.
            MultiIndex index = FirstIndex(_dimension, _degree);
            int position = 0;

            while (!index.IsLastIndex)
            {
                if (Equals(index))
                    return position;
                index.NextIndex();
                position++;
            }
            if (Equals(index))
                return position;
            // Reached only when this index is not among the combinations, e.g. when its entries do
            // not sum to its degree.
            return -1;  // shouldn't get here
        }

        #region IEnumerable<int> Members

        /// <summary>
        /// Iterates over the individual indices of the multi-index
        /// </summary>
        /// <returns></returns>
        public IEnumerator<int> GetEnumerator()
        {
            for (int i = 0; i <= _dimension; i++)
                yield return this[i];
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (IEnumerator<int>)GetEnumerator();
        }

        #endregion
    }
}
