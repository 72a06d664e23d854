using System;

namespace FenleLio.Framework.Business
{
    /// <summary>
    /// An inclusive integer range; a negative lower bound makes it match every index.
    /// </summary>
    public struct IndexRange
    {
        #region Data

        private int _lowerBound;
        /// <summary>
        /// The lower bound of the range.
        /// </summary>
        public int LowerBound { get { return _lowerBound; } set { _lowerBound = value; } }

        private int _upperBound;
        /// <summary>
        /// The upper bound of the range.
        /// </summary>
        public int UpperBound { get { return _upperBound; } set { _upperBound = value; } }

        #endregion // Data

        #region Ranges

        /// <summary>
        /// Constructs an IndexRange with the given lower and upper bounds.
        /// </summary>
        /// <param name="lowerBound">Lower bound of the range.</param>
        /// <param name="upperBound">Upper bound of the range.</param>
        /// <remarks>Note: If lowerBound is larger than upperBound these values are swapped.</remarks>
        public IndexRange(int lowerBound, int upperBound)
        {
            _lowerBound = lowerBound;
            _upperBound = upperBound;
            // The constructor keeps LowerBound no greater than UpperBound, e.g. (5, 2) becomes
            // 2..5, but the property setters do not enforce this.
            SwapIndices();
        }
        void SwapIndices()
        {
            if (_upperBound < _lowerBound)
            {
                int Temp = _lowerBound;
                _lowerBound = _upperBound;
                _upperBound = Temp;
            }
        }
        /// <summary>
        /// The range of integers in the range from UpperBound - LowerBound, inclusive of both elements.
        /// </summary>
        public int Range { get { return (UpperBound - LowerBound + 1); } }

        /// <summary>
        /// Constructs an IndexRange with a lower and upper bounds set to the given index.
        /// </summary>
        /// <param name="index">The index in both the upper and lower bounds of the range.</param>
        public IndexRange(int index)
        {
            _lowerBound = index;
            _upperBound = index;
        }

        /// <summary>
        /// Gets a wildcard <code>IndexRange</code> that matches all indices within a list.
        /// </summary>
        public static IndexRange Wildcard { get { return new IndexRange(-1, -1); } }

        #endregion // Ranges

        #region Queries

        /// <summary>
        /// Determines for a given <code>IndexRange</code> instance whether it contains the given index value.
        /// </summary>
        /// <param name="index">The index to find within the range.</param>
        /// <returns>True if the range contains the value, false otherwise.</returns>
        /// <remarks>The upper bound is <b>inclusive</b>: the range covers all of [L,U], not [L, U).</remarks>
        public bool IsInRange(int index)
        {
            return IsInRange(index, true);
        }

        /// <summary>
        /// Determines for a given <code>IndexRange</code> instance whether it contains the given index value.
        /// </summary>
        /// <param name="index">The index to find within the range.</param>
        /// <param name="inclusive">Whether the search is inclusive [LowerBound, UpperBound], or [LowerBound, UpperBound).</param>
        /// <returns>True if the range contains the value, false otherwise.</returns>
        public bool IsInRange(int index, bool inclusive)
        {
            // Any negative lower bound is treated as a wildcard, whatever the upper bound.
            if (_lowerBound < 0)
                return true;

            if (inclusive)
                return (index >= _lowerBound && index <= _upperBound);
            else
                return (index >= _lowerBound && index < _upperBound);
        }

        #endregion // Queries
    }
}
