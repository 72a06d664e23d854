using System;

namespace FenleLio.Math
{
    /// <summary>
    /// LU decomposition with partial pivoting, P A = L U, of a general matrix. Unlike
    /// <see cref="LuDecomposition2"/> it never throws while factoring: a singular matrix gives a
    /// zero determinant, and only solving with it fails.
    /// </summary>
    public class LuDecomposition
    {
        /// <summary>
        /// L below the diagonal (unit diagonal implied) and U on and above it, rows in pivoted
        /// order.
        /// </summary>
        private double[][] _lu;
        private int _rows;
        private int _columns;
        private int _pivotSign;
        private int[] _pivot;

        /// <summary>
        /// Factors a copy of A (Crout's column by column form with row pivoting).
        /// </summary>
        /// <param name="A">Matrix to factor.</param>
        public LuDecomposition(IMatrix A)
        {
            _lu = A.ExtractData();
            _rows = A.Rows;
            _columns = A.Columns;
            _pivot = new int[_rows];
            for (int i = 0; i < _rows; i++)
            {
                _pivot[i] = i;
            }
            _pivotSign = 1;
            double[] column = new double[_rows];

            for (int j = 0; j < _columns; j++)
            {
                for (int i = 0; i < _rows; i++)
                {
                    column[i] = _lu[i][j];
                }

                // Apply the previous transformations to column j.
                for (int i = 0; i < _rows; i++)
                {
                    double[] row = _lu[i];
                    int kmax = System.Math.Min(i, j);
                    double s = 0.0;
                    for (int k = 0; k < kmax; k++)
                    {
                        s += row[k] * column[k];
                    }
                    row[j] = column[i] -= s;
                }

                // The largest remaining entry of the column becomes the pivot.
                int p = j;
                for (int i = j + 1; i < _rows; i++)
                {
                    if (System.Math.Abs(column[i]) > System.Math.Abs(column[p]))
                    {
                        p = i;
                    }
                }
                if (p != j)
                {
                    double[] swap = _lu[p];
                    _lu[p] = _lu[j];
                    _lu[j] = swap;
                    int k = _pivot[p];
                    _pivot[p] = _pivot[j];
                    _pivot[j] = k;
                    _pivotSign = -_pivotSign;
                }

                if (j < _rows && _lu[j][j] != 0.0)
                {
                    for (int i = j + 1; i < _rows; i++)
                    {
                        _lu[i][j] /= _lu[j][j];
                    }
                }
            }
        }

        /// <summary>
        /// True when U has no zero on its diagonal (square matrices only).
        /// </summary>
        public bool IsNonsingular
        {
            get
            {
                for (int j = 0; j < _columns; j++)
                {
                    if (_lu[j][j] == 0.0)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Determinant: the sign of the row permutation times the product of U's diagonal.
        /// </summary>
        public double Determinant
        {
            get
            {
                if (_rows != _columns)
                {
                    throw new ArgumentException("Matrix must be square.");
                }
                double d = _pivotSign;
                for (int j = 0; j < _columns; j++)
                {
                    d *= _lu[j][j];
                }
                return d;
            }
        }

        /// <summary>
        /// Solves A X = B.
        /// </summary>
        /// <param name="B">Right hand side, with as many rows as A.</param>
        /// <returns>X, so that L U X = B(pivot, :).</returns>
        public IMatrix Solve(IMatrix B)
        {
            if (B.Rows != _rows)
            {
                throw new ArgumentException("Matrix row dimensions must agree.");
            }
            if (!this.IsNonsingular)
            {
                throw new InvalidOperationException("Matrix is singular.");
            }

            int nx = B.Columns;
            double[][] x = new double[_rows][];
            for (int i = 0; i < _rows; i++)
            {
                x[i] = new double[nx];
                for (int j = 0; j < nx; j++)
                {
                    x[i][j] = B[_pivot[i], j];
                }
            }

            // Forward substitution with L (unit diagonal).
            for (int k = 0; k < _columns; k++)
            {
                for (int i = k + 1; i < _columns; i++)
                {
                    for (int j = 0; j < nx; j++)
                    {
                        x[i][j] -= x[k][j] * _lu[i][k];
                    }
                }
            }
            // Back substitution with U.
            for (int k = _columns - 1; k >= 0; k--)
            {
                for (int j = 0; j < nx; j++)
                {
                    x[k][j] /= _lu[k][k];
                }
                for (int i = 0; i < k; i++)
                {
                    for (int j = 0; j < nx; j++)
                    {
                        x[i][j] -= x[k][j] * _lu[i][k];
                    }
                }
            }
            return new Matrix(x);
        }
    }
}
