using System;

namespace FenleLio.Math
{
    /// <summary>
    /// QR decomposition by Householder reflections, A = Q R, of an m x n matrix with m &gt;= n.
    /// Solving gives the least squares solution of an overdetermined system.
    /// </summary>
    public class QrDecomposition
    {
        /// <summary>
        /// The Householder vectors on and below the diagonal, R above it.
        /// </summary>
        private double[][] _qr;
        /// <summary>
        /// The diagonal of R.
        /// </summary>
        private double[] _rDiagonal;
        private int _rows;
        private int _columns;

        /// <summary>
        /// Factors a copy of A.
        /// </summary>
        /// <param name="A">Matrix with at least as many rows as columns.</param>
        public QrDecomposition(IMatrix A)
        {
            _qr = A.ExtractData();
            _rows = A.Rows;
            _columns = A.Columns;
            _rDiagonal = new double[_columns];

            for (int k = 0; k < _columns; k++)
            {
                // Norm of the k-th column below the diagonal, without overflow.
                double norm = 0.0;
                for (int i = k; i < _rows; i++)
                {
                    norm = Hypot(norm, _qr[i][k]);
                }

                if (norm != 0.0)
                {
                    // The reflection that maps the column onto -norm * e_k.
                    if (_qr[k][k] < 0)
                    {
                        norm = -norm;
                    }
                    for (int i = k; i < _rows; i++)
                    {
                        _qr[i][k] /= norm;
                    }
                    _qr[k][k] += 1.0;

                    // Apply it to the remaining columns.
                    for (int j = k + 1; j < _columns; j++)
                    {
                        double s = 0.0;
                        for (int i = k; i < _rows; i++)
                        {
                            s += _qr[i][k] * _qr[i][j];
                        }
                        s = -s / _qr[k][k];
                        for (int i = k; i < _rows; i++)
                        {
                            _qr[i][j] += s * _qr[i][k];
                        }
                    }
                }
                _rDiagonal[k] = -norm;
            }
        }

        /// <summary>
        /// True when R has no zero on its diagonal, i.e. A has full column rank.
        /// </summary>
        public bool IsFullRank
        {
            get
            {
                for (int j = 0; j < _columns; j++)
                {
                    if (_rDiagonal[j] == 0.0)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Least squares solution of A X = B: the X that minimizes the 2-norm of A X - B.
        /// </summary>
        /// <param name="B">Right hand side, with as many rows as A.</param>
        /// <returns>X, with as many rows as A has columns.</returns>
        public IMatrix Solve(IMatrix B)
        {
            if (B.Rows != _rows)
            {
                throw new ArgumentException("Matrix row dimensions must agree.");
            }
            if (_rows < _columns)
            {
                throw new InvalidOperationException("Matrix must have at least as many rows as columns.");
            }
            if (!this.IsFullRank)
            {
                throw new InvalidOperationException("Matrix is rank deficient.");
            }

            int nx = B.Columns;
            double[][] x = B.ExtractData();

            // Y = transpose(Q) B.
            for (int k = 0; k < _columns; k++)
            {
                for (int j = 0; j < nx; j++)
                {
                    double s = 0.0;
                    for (int i = k; i < _rows; i++)
                    {
                        s += _qr[i][k] * x[i][j];
                    }
                    s = -s / _qr[k][k];
                    for (int i = k; i < _rows; i++)
                    {
                        x[i][j] += s * _qr[i][k];
                    }
                }
            }
            // Solve R X = Y.
            for (int k = _columns - 1; k >= 0; k--)
            {
                for (int j = 0; j < nx; j++)
                {
                    x[k][j] /= _rDiagonal[k];
                }
                for (int i = 0; i < k; i++)
                {
                    for (int j = 0; j < nx; j++)
                    {
                        x[i][j] -= x[k][j] * _qr[i][k];
                    }
                }
            }

            Matrix result = new Matrix(_columns, nx);
            for (int i = 0; i < _columns; i++)
            {
                for (int j = 0; j < nx; j++)
                {
                    result[i, j] = x[i][j];
                }
            }
            return result;
        }

        /// <summary>
        /// sqrt(a^2 + b^2) without overflow or underflow.
        /// </summary>
        private static double Hypot(double a, double b)
        {
            double absA = System.Math.Abs(a);
            double absB = System.Math.Abs(b);
            if (absA > absB)
            {
                double r = absB / absA;
                return absA * System.Math.Sqrt(1.0 + r * r);
            }
            if (absB != 0.0)
            {
                double r = absA / absB;
                return absB * System.Math.Sqrt(1.0 + r * r);
            }
            return 0.0;
        }
    }
}
