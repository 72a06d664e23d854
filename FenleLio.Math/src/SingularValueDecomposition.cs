using System;

namespace FenleLio.Math
{
    /// <summary>
    /// Singular value decomposition A = U S V' of an m x n matrix, by one-sided Jacobi rotations
    /// (Hestenes): the columns of A V are made mutually orthogonal, and their lengths are the
    /// singular values.
    /// </summary>
    public class SingularValueDecomposition
    {
        private double[] _singularValues;
        private double[,] _v;

        /// <summary>
        /// Decomposes a copy of A.
        /// </summary>
        public SingularValueDecomposition(IMatrix A)
        {
            int m = A.Rows;
            int n = A.Columns;
            double[][] u = A.ExtractData();
            double[][] v = new double[n][];
            for (int i = 0; i < n; i++)
            {
                v[i] = new double[n];
                v[i][i] = 1.0;
            }

            const double eps = 1.0e-15;
            for (int sweep = 0; sweep < 100; sweep++)
            {
                bool rotated = false;
                for (int p = 0; p < n - 1; p++)
                {
                    for (int q = p + 1; q < n; q++)
                    {
                        double alpha = 0.0;
                        double beta = 0.0;
                        double gamma = 0.0;
                        for (int i = 0; i < m; i++)
                        {
                            alpha += u[i][p] * u[i][p];
                            beta += u[i][q] * u[i][q];
                            gamma += u[i][p] * u[i][q];
                        }
                        if (gamma == 0.0 || System.Math.Abs(gamma) <= eps * System.Math.Sqrt(alpha * beta))
                        {
                            continue;
                        }
                        rotated = true;
                        // The rotation that makes columns p and q orthogonal.
                        double zeta = (beta - alpha) / (2.0 * gamma);
                        double t = (zeta >= 0 ? 1.0 : -1.0) / (System.Math.Abs(zeta) + System.Math.Sqrt(1.0 + zeta * zeta));
                        double c = 1.0 / System.Math.Sqrt(1.0 + t * t);
                        double s = c * t;
                        for (int i = 0; i < m; i++)
                        {
                            double up = u[i][p];
                            double uq = u[i][q];
                            u[i][p] = c * up - s * uq;
                            u[i][q] = s * up + c * uq;
                        }
                        for (int i = 0; i < n; i++)
                        {
                            double vp = v[i][p];
                            double vq = v[i][q];
                            v[i][p] = c * vp - s * vq;
                            v[i][q] = s * vp + c * vq;
                        }
                    }
                }
                if (!rotated)
                {
                    break;
                }
            }

            // Singular values are the column lengths, sorted descending with V's columns.
            double[] sigma = new double[n];
            for (int j = 0; j < n; j++)
            {
                double sum = 0.0;
                for (int i = 0; i < m; i++)
                {
                    sum += u[i][j] * u[i][j];
                }
                sigma[j] = System.Math.Sqrt(sum);
            }
            int[] order = new int[n];
            for (int j = 0; j < n; j++)
            {
                order[j] = j;
            }
            Array.Sort((double[])sigma.Clone(), order);
            Array.Reverse(order);

            _singularValues = new double[n];
            _v = new double[n, n];
            for (int j = 0; j < n; j++)
            {
                _singularValues[j] = sigma[order[j]];
                for (int i = 0; i < n; i++)
                {
                    _v[i, j] = v[i][order[j]];
                }
            }
        }

        /// <summary>
        /// The singular values, descending.
        /// </summary>
        public double[] Diagonal
        {
            get { return (double[])_singularValues.Clone(); }
        }

        /// <summary>
        /// The right singular vectors as columns, in the order of the singular values.
        /// </summary>
        public double[,] V
        {
            get { return (double[,])_v.Clone(); }
        }
    }
}
