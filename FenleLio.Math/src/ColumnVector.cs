using System;

namespace FenleLio.Math
{
    /// <summary>
    /// Represents a matrix with with exactly one column.
    /// </summary>
    public class ColumnVector : Matrix
    {
        /// <summary>
        /// Does nothing.
        /// </summary>
        public ColumnVector()
        { }
        /// <summary>
        /// Constructor that takes the number of rows.
        /// </summary>
        /// <param name="rows">
        /// <b>Int32</b> number of rows.
        /// </param>
        public ColumnVector(int rows)
            : base(rows, 1)
        { }
        /// <summary>
        /// Constructor that accepts a new origin from a <see cref="Matrix"/>.
        /// </summary>
        /// <param name="matrix">
        /// <see cref="IMatrix"/> that is one column wide.
        /// </param>
        public ColumnVector(IMatrix matrix)
            : base(matrix.Rows, matrix.Columns)
        {
            // Only the column count is checked; a matrix with zero columns passes and yields an
            // empty-width vector.
            if (matrix.Columns > 1)
            {
                throw new System.IndexOutOfRangeException("ColumnVectors can only be created from Matrices that are one column wide.");
            }

            for (int i = 0; i < matrix.Rows; ++i)
            {
                for (int j = 0; j < matrix.Columns; ++j)
                {
                    // The inner loop runs at most once, so this copies column 0 row by row into
                    // the base storage sized above.
                    this[i, j] = matrix[i, j];
                }
            }
        }
        /// <summary>
        /// Constructor that takes pre-existing data.
        /// </summary>
        /// <param name="data">
        /// <b>IList of Doubles</b> of data.
        /// </param>
        /// <example>
        /// <code language="C#">
        /// List of Doubles list1;
        /// ColumnVector matrix = new ColumnVector(list1);
        /// </code>
        /// </example>
        public ColumnVector(System.Collections.Generic.IList<double> data)
            : base(data.Count, 1)
        {
            // Row i takes data[i] in order; an empty list gives a vector with zero rows.
            for (int i = 0; i < data.Count; ++i)
            {
                this[i, 0] = data[i];
            }
        }
        /// <summary>
        /// Data accesor for the Items.
        /// </summary>
        /// <param name="i">
        /// <b>Int32</b> index.
        /// </param>
        /// <value>
        /// <b>Int32</b> index.
        /// </value>
        public double this[int i]
        {
            get
            {
                return this[i, 0];
            }

            set
            {
                // The two-index setter is used here, and the change notice is raised only for
                // writes through this single-index accessor.
                this[i, 0] = value;
                RaiseNotifyPersistableStateChanged();
            }
        }
        /// <summary>
        /// Returns the part of the column vector between the given rows.
        /// </summary>
        /// <param name="low">First row.</param>
        /// <param name="high">Last row.</param>
        /// <returns>A new <see cref="ColumnVector"/>.</returns>
        public ColumnVector Submatrix(int low, int high)
        {
            // Both bounds are inclusive, so high must be below Count; low above high is not
            // rejected here.
            if (low < 0 || high >= Count)
            {
                throw new System.IndexOutOfRangeException("Specified range is outside the column vector's actual range");
            }

            // The range is handed to the four-argument Matrix overload with column 0 as both first
            // and last column, and the result is rewrapped so callers keep the single-index
            // accessor.
            return new ColumnVector(Submatrix(low, high, 0, 0));
        }
        /// <summary>
        /// Return the number of items in the column vector.
        /// </summary>
        public int Count
        {
            get
            {
                // Count is the row count because the width is fixed at one column.
                return Rows;
            }
        }
    }
}
