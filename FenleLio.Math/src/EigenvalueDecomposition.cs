using System;

namespace FenleLio.Math
{
    /// <summary>
    /// Eigenvalues and eigenvectors of a real square matrix, A V = V D.
    /// </summary>
    /// <remarks>
    /// A symmetric matrix is diagonalized by cyclic Jacobi rotations: the eigenvalues are real and
    /// ascending, V is orthogonal and D diagonal. Any other matrix is reduced to Hessenberg form
    /// and then to real Schur form by the shifted double QR algorithm; a complex pair
    /// re +- i im gives the 2 x 2 block [re, im; -im, re] in D and the real and imaginary parts
    /// of its eigenvector as two columns of V.
    /// </remarks>
    public class EigenvalueDecomposition
    {
        private int _n;
        /// <summary>
        /// Real parts of the eigenvalues.
        /// </summary>
        private double[] _d;
        /// <summary>
        /// Imaginary parts of the eigenvalues. A complex pair stores +im first and -im second.
        /// </summary>
        private double[] _e;
        private double[][] _v;
        /// <summary>
        /// Hessenberg and then Schur working matrix of the general path. It ends up holding the
        /// eigenvectors of the triangular form.
        /// </summary>
        private double[][] _h;
        /// <summary>
        /// Householder vector workspace for Orthes.
        /// </summary>
        private double[] _ort;
        /// <summary>
        /// Results of Cdiv.
        /// </summary>
        private double _cdivr;
        private double _cdivi;

        /// <summary>
        /// Decomposes a copy of the square matrix A.
        /// </summary>
        public EigenvalueDecomposition(IMatrix A)
        {
            if (A.Rows != A.Columns)
            {
                throw new ArgumentException("Matrix must be square.");
            }
            _n = A.Columns;
            _d = new double[_n];
            _e = new double[_n];
            // The symmetric path and the general path both overwrite this array.
            double[][] a = A.ExtractData();

            bool isSymmetric = true;
            for (int j = 0; (j < _n) && isSymmetric; j++)
            {
                for (int i = 0; (i < _n) && isSymmetric; i++)
                {
                    // Equality is exact, so a matrix that is symmetric only up to rounding takes
                    // the general path.
                    isSymmetric = (a[i][j] == a[j][i]);
                }
            }

            // A 1 x 1 or empty matrix is always symmetric, so the general path always has at least
            // two rows. An empty matrix gives empty results.
            if (isSymmetric)
            {
                Jacobi(a);
            }
            else
            {
                _h = a;
                _ort = new double[_n];
                _v = new double[_n][];
                for (int i = 0; i < _n; i++)
                {
                    _v[i] = new double[_n];
                }
                Orthes();
                Hqr2();
            }
        }

        /// <summary>
        /// Real parts of the eigenvalues.
        /// </summary>
        public double[] RealEigenvalues
        {
            // Returns a clone, so callers cannot change the stored results.
            get { return (double[])_d.Clone(); }
        }

        /// <summary>
        /// Imaginary parts of the eigenvalues (all zero for a symmetric matrix).
        /// </summary>
        public double[] ImaginaryEigenvalues
        {
            get { return (double[])_e.Clone(); }
        }

        /// <summary>
        /// The eigenvectors as columns, in the order of the eigenvalues.
        /// </summary>
        public IMatrix EigenvectorMatrix
        {
            get { return new Matrix(_v); }
        }

        /// <summary>
        /// The block diagonal eigenvalue matrix D.
        /// </summary>
        public IMatrix DiagonalMatrix
        {
            get
            {
                Matrix x = new Matrix(_n, _n);
                for (int i = 0; i < _n; i++)
                {
                    x[i, i] = _d[i];
                    // Places each complex pair as a 2 x 2 block. For example, 1 +- 2i at indices 0
                    // and 1 gives _d = {1, 1} and _e = {2, -2}, which becomes [1, 2; -2, 1]. The
                    // positive part always comes first, so i + 1 and i - 1 stay inside the matrix.
                    if (_e[i] > 0)
                    {
                        x[i, i + 1] = _e[i];
                    }
                    else if (_e[i] < 0)
                    {
                        x[i, i - 1] = _e[i];
                    }
                }
                return x;
            }
        }

        /// <summary>
        /// Cyclic Jacobi method for a symmetric matrix; eigenvalues sorted ascending.
        /// </summary>
        private void Jacobi(double[][] a)
        {
            // V starts as the identity so that it accumulates the product of the rotations.
            _v = new double[_n][];
            for (int i = 0; i < _n; i++)
            {
                _v[i] = new double[_n];
                _v[i][i] = 1.0;
            }

            // At most 100 sweeps. If the matrix has not converged by then, the current diagonal is
            // returned without an error.
            for (int sweep = 0; sweep < 100; sweep++)
            {
                double off = 0.0;
                double diagonal = 0.0;
                for (int p = 0; p < _n; p++)
                {
                    diagonal += a[p][p] * a[p][p];
                    for (int q = p + 1; q < _n; q++)
                    {
                        off += a[p][q] * a[p][q];
                    }
                }
                // Stops when the squared upper off-diagonal sum is no more than 1e-32 times the
                // squared diagonal sum, that is, a relative size of 1e-16. The zero test also
                // covers the zero matrix, where both sums are 0.
                if (off == 0.0 || off <= 1.0e-32 * diagonal)
                {
                    break;
                }

                for (int p = 0; p < _n - 1; p++)
                {
                    for (int q = p + 1; q < _n; q++)
                    {
                        if (a[p][q] == 0.0)
                        {
                            continue;
                        }
                        // The rotation angle that zeroes a[p][q].
                        double theta = (a[q][q] - a[p][p]) / (2.0 * a[p][q]);
                        // t = tan(phi) is the smaller root of t^2 + 2 theta t - 1 = 0, so |phi| <=
                        // pi/4 and the rotation stays small. For [2, 1; 1, 2]: theta = 0, t = 1, c
                        // = s = 1/sqrt(2), and the diagonal becomes 1 and 3.
                        double t = (theta >= 0 ? 1.0 : -1.0) / (System.Math.Abs(theta) + System.Math.Sqrt(theta * theta + 1.0));
                        double c = 1.0 / System.Math.Sqrt(t * t + 1.0);
                        double s = t * c;
                        // A becomes J' A J, with the columns first and then the rows. Each pair of
                        // old values is saved first because both new entries depend on both of
                        // them.
                        for (int k = 0; k < _n; k++)
                        {
                            double akp = a[k][p];
                            double akq = a[k][q];
                            a[k][p] = c * akp - s * akq;
                            a[k][q] = s * akp + c * akq;
                        }
                        for (int k = 0; k < _n; k++)
                        {
                            double apk = a[p][k];
                            double aqk = a[q][k];
                            a[p][k] = c * apk - s * aqk;
                            a[q][k] = s * apk + c * aqk;
                        }
                        // V becomes V J, so its columns stay the eigenvectors of the diagonal as
                        // it forms.
                        for (int k = 0; k < _n; k++)
                        {
                            double vkp = _v[k][p];
                            double vkq = _v[k][q];
                            _v[k][p] = c * vkp - s * vkq;
                            _v[k][q] = s * vkp + c * vkq;
                        }
                    }
                }
            }

            for (int i = 0; i < _n; i++)
            {
                _d[i] = a[i][i];
                _e[i] = 0.0;
            }

            // Sort ascending, carrying the eigenvectors along.
            for (int i = 0; i < _n - 1; i++)
            {
                // Selection sort. p holds the current minimum and is then reused as the swap
                // temporary for the V columns.
                int k = i;
                double p = _d[i];
                for (int j = i + 1; j < _n; j++)
                {
                    if (_d[j] < p)
                    {
                        k = j;
                        p = _d[j];
                    }
                }
                if (k != i)
                {
                    _d[k] = _d[i];
                    _d[i] = p;
                    for (int j = 0; j < _n; j++)
                    {
                        p = _v[j][i];
                        _v[j][i] = _v[j][k];
                        _v[j][k] = p;
                    }
                }
            }
        }

        /// <summary>
        /// Reduction to upper Hessenberg form by orthogonal similarity transformations, with
        /// the transformations accumulated in V.
        /// </summary>
        private void Orthes()
        {
            int low = 0;
            int high = _n - 1;

            // Only columns 1..n-2 need a reflection. A 2 x 2 matrix is already Hessenberg.
            for (int m = low + 1; m <= high - 1; m++)
            {
                double scale = 0.0;
                for (int i = m; i <= high; i++)
                {
                    scale += System.Math.Abs(_h[i][m - 1]);
                }
                // A zero scale means the column is already reduced below the subdiagonal, so it is
                // skipped.
                if (scale != 0.0)
                {
                    // Householder transformation.
                    double h = 0.0;
                    for (int i = high; i >= m; i--)
                    {
                        _ort[i] = _h[i][m - 1] / scale;
                        h += _ort[i] * _ort[i];
                    }
                    double g = System.Math.Sqrt(h);
                    // g takes the sign opposite to ort[m], so that ort[m] - g adds magnitudes and
                    // nothing cancels.
                    if (_ort[m] > 0)
                    {
                        g = -g;
                    }
                    // h becomes u'u / 2 for the shifted vector u.
                    h = h - _ort[m] * g;
                    _ort[m] = _ort[m] - g;

                    // H = (I - u u'/h) H (I - u u'/h)
                    for (int j = m; j < _n; j++)
                    {
                        double f = 0.0;
                        for (int i = high; i >= m; i--)
                        {
                            f += _ort[i] * _h[i][j];
                        }
                        f = f / h;
                        for (int i = m; i <= high; i++)
                        {
                            _h[i][j] -= f * _ort[i];
                        }
                    }

                    for (int i = 0; i <= high; i++)
                    {
                        double f = 0.0;
                        for (int j = high; j >= m; j--)
                        {
                            f += _ort[j] * _h[i][j];
                        }
                        f = f / h;
                        for (int j = m; j <= high; j++)
                        {
                            _h[i][j] -= f * _ort[j];
                        }
                    }
                    // ort[m] is scaled back and the new subdiagonal is scale * g. The rest of
                    // column m-1 below the subdiagonal still holds the other vector components,
                    // and they are read back when V is built.
                    _ort[m] = scale * _ort[m];
                    _h[m][m - 1] = scale * g;
                }
            }

            // Accumulate the transformations.
            for (int i = 0; i < _n; i++)
            {
                for (int j = 0; j < _n; j++)
                {
                    _v[i][j] = (i == j ? 1.0 : 0.0);
                }
            }

            // The reflections are applied from the last one back, onto the identity, to form V.
            for (int m = high - 1; m >= low + 1; m--)
            {
                if (_h[m][m - 1] != 0.0)
                {
                    for (int i = m + 1; i <= high; i++)
                    {
                        _ort[i] = _h[i][m - 1];
                    }
                    // ort[m] * _h[m][m-1] equals -scale^2 * h, so adding g * ort applies I - u
                    // u'/h with the scaling undone.
                    for (int j = m; j <= high; j++)
                    {
                        double g = 0.0;
                        for (int i = m; i <= high; i++)
                        {
                            g += _ort[i] * _v[i][j];
                        }
                        // Double division avoids possible underflow.
                        g = (g / _ort[m]) / _h[m][m - 1];
                        for (int i = m; i <= high; i++)
                        {
                            _v[i][j] += g * _ort[i];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Complex scalar division (xr + i xi) / (yr + i yi) into _cdivr, _cdivi.
        /// </summary>
        private void Cdiv(double xr, double xi, double yr, double yi)
        {
            double r, d;
            // Divides by the larger component of the divisor so that yr^2 + yi^2 is never formed.
            // For (1 + 2i) / (3 + 4i): r = 0.75, d = 6.25, giving 0.44 + 0.08i. A zero divisor
            // gives NaN.
            if (System.Math.Abs(yr) > System.Math.Abs(yi))
            {
                r = yi / yr;
                d = yr + r * yi;
                _cdivr = (xr + r * xi) / d;
                _cdivi = (xi - r * xr) / d;
            }
            else
            {
                r = yr / yi;
                d = yi + r * yr;
                _cdivr = (r * xr + xi) / d;
                _cdivi = (r * xi - xr) / d;
            }
        }

        /// <summary>
        /// Reduction from Hessenberg to real Schur form by the shifted double QR algorithm, then
        /// back substitution for the eigenvectors.
        /// </summary>
        private void Hqr2()
        {
            int nn = _n;
            int n = nn - 1;
            int low = 0;
            int high = nn - 1;
            // Machine epsilon of a double.
            double eps = System.Math.Pow(2.0, -52.0);
            // The sum of the shifts taken off the diagonal. It is added back as each root is
            // taken.
            double exshift = 0.0;
            double p = 0, q = 0, r = 0, s = 0, z = 0, t, w, x, y;

            // Matrix norm, for the small element tests.
            double norm = 0.0;
            for (int i = 0; i < nn; i++)
            {
                // Only the Hessenberg part, j >= i - 1, is summed.
                for (int j = System.Math.Max(i - 1, 0); j < nn; j++)
                {
                    norm += System.Math.Abs(_h[i][j]);
                }
            }

            int iter = 0;
            // n is the bottom row of the unconverged block. Roots are split off from the bottom
            // up.
            while (n >= low)
            {
                // Look for a single small sub-diagonal element.
                int l = n;
                while (l > low)
                {
                    // A subdiagonal entry is negligible when it is below eps times its two
                    // diagonal neighbours. When both neighbours are zero, the norm is used
                    // instead.
                    s = System.Math.Abs(_h[l - 1][l - 1]) + System.Math.Abs(_h[l][l]);
                    if (s == 0.0)
                    {
                        s = norm;
                    }
                    if (System.Math.Abs(_h[l][l - 1]) < eps * s)
                    {
                        break;
                    }
                    l--;
                }

                if (l == n)
                {
                    // One root found.
                    _h[n][n] = _h[n][n] + exshift;
                    _d[n] = _h[n][n];
                    _e[n] = 0.0;
                    n--;
                    iter = 0;
                }
                else if (l == n - 1)
                {
                    // Two roots found.
                    w = _h[n][n - 1] * _h[n - 1][n];
                    p = (_h[n - 1][n - 1] - _h[n][n]) / 2.0;
                    q = p * p + w;
                    z = System.Math.Sqrt(System.Math.Abs(q));
                    _h[n][n] = _h[n][n] + exshift;
                    _h[n - 1][n - 1] = _h[n - 1][n - 1] + exshift;
                    x = _h[n][n];

                    if (q >= 0)
                    {
                        // Real pair.
                        z = (p >= 0) ? p + z : p - z;
                        _d[n - 1] = x + z;
                        _d[n] = _d[n - 1];
                        if (z != 0.0)
                        {
                            _d[n] = x - w / z;
                        }
                        _e[n - 1] = 0.0;
                        _e[n] = 0.0;
                        x = _h[n][n - 1];
                        s = System.Math.Abs(x) + System.Math.Abs(z);
                        // (p, q) is normalized so that p^2 + q^2 = 1. The rotation makes the 2 x 2
                        // block upper triangular in H and is carried into V.
                        p = x / s;
                        q = z / s;
                        r = System.Math.Sqrt(p * p + q * q);
                        p = p / r;
                        q = q / r;

                        // Row modification.
                        for (int j = n - 1; j < nn; j++)
                        {
                            z = _h[n - 1][j];
                            _h[n - 1][j] = q * z + p * _h[n][j];
                            _h[n][j] = q * _h[n][j] - p * z;
                        }
                        // Column modification.
                        for (int i = 0; i <= n; i++)
                        {
                            z = _h[i][n - 1];
                            _h[i][n - 1] = q * z + p * _h[i][n];
                            _h[i][n] = q * _h[i][n] - p * z;
                        }
                        // Accumulate transformations.
                        for (int i = low; i <= high; i++)
                        {
                            z = _v[i][n - 1];
                            _v[i][n - 1] = q * z + p * _v[i][n];
                            _v[i][n] = q * _v[i][n] - p * z;
                        }
                    }
                    else
                    {
                        // Complex pair.
                        _d[n - 1] = x + p;
                        _d[n] = x + p;
                        // +z goes first, which is the order DiagonalMatrix and the back
                        // substitution rely on.
                        _e[n - 1] = z;
                        _e[n] = -z;
                    }
                    n = n - 2;
                    iter = 0;
                }
                else
                {
                    // No convergence yet: form the shift.
                    x = _h[n][n];
                    y = 0.0;
                    w = 0.0;
                    if (l < n)
                    {
                        y = _h[n - 1][n - 1];
                        w = _h[n][n - 1] * _h[n - 1][n];
                    }

                    // Wilkinson's exceptional shift.
                    if (iter == 10)
                    {
                        exshift += x;
                        for (int i = low; i <= n; i++)
                        {
                            _h[i][i] -= x;
                        }
                        s = System.Math.Abs(_h[n][n - 1]) + System.Math.Abs(_h[n - 1][n - 2]);
                        x = y = 0.75 * s;
                        w = -0.4375 * s * s;
                    }

                    // A second exceptional shift.
                    if (iter == 30)
                    {
                        s = (y - x) / 2.0;
                        s = s * s + w;
                        if (s > 0)
                        {
                            s = System.Math.Sqrt(s);
                            if (y < x)
                            {
                                s = -s;
                            }
                            s = x - w / ((y - x) / 2.0 + s);
                            for (int i = low; i <= n; i++)
                            {
                                _h[i][i] -= s;
                            }
                            exshift += s;
                            x = y = w = 0.964;
                        }
                    }

                    // iter is reset each time a root is taken, so the limit of 1000 applies to
                    // each split and not to the whole run.
                    iter = iter + 1;
                    if (iter > 1000)
                    {
                        throw new ArithmeticException("Eigenvalue iteration did not converge.");
                    }

                    // Look for two consecutive small sub-diagonal elements.
                    int m = n - 2;
                    while (m >= l)
                    {
                        z = _h[m][m];
                        r = x - z;
                        s = y - z;
                        p = (r * s - w) / _h[m + 1][m] + _h[m][m + 1];
                        q = _h[m + 1][m + 1] - z - r - s;
                        r = _h[m + 2][m + 1];
                        s = System.Math.Abs(p) + System.Math.Abs(q) + System.Math.Abs(r);
                        p = p / s;
                        q = q / s;
                        r = r / s;
                        if (m == l)
                        {
                            break;
                        }
                        if (System.Math.Abs(_h[m][m - 1]) * (System.Math.Abs(q) + System.Math.Abs(r)) <
                            eps * (System.Math.Abs(p) * (System.Math.Abs(_h[m - 1][m - 1]) + System.Math.Abs(z) + System.Math.Abs(_h[m + 1][m + 1]))))
                        {
                            break;
                        }
                        m--;
                    }

                    // Clears leftover fill below the band so the step starts from a proper
                    // Hessenberg shape.
                    for (int i = m + 2; i <= n; i++)
                    {
                        _h[i][i - 2] = 0.0;
                        if (i > m + 2)
                        {
                            _h[i][i - 3] = 0.0;
                        }
                    }

                    // Double QR step on rows l..n and columns m..n.
                    for (int k = m; k <= n - 1; k++)
                    {
                        bool notlast = (k != n - 1);
                        if (k != m)
                        {
                            p = _h[k][k - 1];
                            q = _h[k + 1][k - 1];
                            r = (notlast ? _h[k + 2][k - 1] : 0.0);
                            x = System.Math.Abs(p) + System.Math.Abs(q) + System.Math.Abs(r);
                            // Nothing remains to eliminate in this column, so no reflection is
                            // needed.
                            if (x == 0.0)
                            {
                                continue;
                            }
                            p = p / x;
                            q = q / x;
                            r = r / x;
                        }

                        s = System.Math.Sqrt(p * p + q * q + r * r);
                        // s takes the sign of p so that p + s does not cancel.
                        if (p < 0)
                        {
                            s = -s;
                        }
                        if (s != 0)
                        {
                            if (k != m)
                            {
                                _h[k][k - 1] = -s * x;
                            }
                            else if (l != m)
                            {
                                _h[k][k - 1] = -_h[k][k - 1];
                            }
                            p = p + s;
                            x = p / s;
                            y = q / s;
                            z = r / s;
                            q = q / p;
                            r = r / p;

                            // Row modification.
                            for (int j = k; j < nn; j++)
                            {
                                p = _h[k][j] + q * _h[k + 1][j];
                                if (notlast)
                                {
                                    p = p + r * _h[k + 2][j];
                                    _h[k + 2][j] = _h[k + 2][j] - p * z;
                                }
                                _h[k][j] = _h[k][j] - p * x;
                                _h[k + 1][j] = _h[k + 1][j] - p * y;
                            }

                            // Column modification.
                            for (int i = 0; i <= System.Math.Min(n, k + 3); i++)
                            {
                                p = x * _h[i][k] + y * _h[i][k + 1];
                                if (notlast)
                                {
                                    p = p + z * _h[i][k + 2];
                                    _h[i][k + 2] = _h[i][k + 2] - p * r;
                                }
                                _h[i][k] = _h[i][k] - p;
                                _h[i][k + 1] = _h[i][k + 1] - p * q;
                            }

                            // Accumulate transformations.
                            for (int i = low; i <= high; i++)
                            {
                                p = x * _v[i][k] + y * _v[i][k + 1];
                                if (notlast)
                                {
                                    p = p + z * _v[i][k + 2];
                                    _v[i][k + 2] = _v[i][k + 2] - p * r;
                                }
                                _v[i][k] = _v[i][k] - p;
                                _v[i][k + 1] = _v[i][k + 1] - p * q;
                            }
                        }
                    }
                }
            }

            // Back substitute to find the vectors of the upper triangular form.
            if (norm == 0.0)
            {
                return;
            }

            for (n = nn - 1; n >= 0; n--)
            {
                p = _d[n];
                q = _e[n];

                // q < 0 marks the second entry of a complex pair, which solves both columns n-1
                // and n. When the loop reaches the first entry, q > 0 and nothing more is done.
                if (q == 0)
                {
                    // Real vector.
                    int l = n;
                    // Component n is fixed at 1, and the others are solved upward against the
                    // triangular T - pI.
                    _h[n][n] = 1.0;
                    for (int i = n - 1; i >= 0; i--)
                    {
                        w = _h[i][i] - p;
                        r = 0.0;
                        for (int j = l; j <= n; j++)
                        {
                            r = r + _h[i][j] * _h[j][n];
                        }
                        // Row i is the lower row of a 2 x 2 block. Its values are kept in z and s
                        // until the upper row i - 1 solves both rows.
                        if (_e[i] < 0.0)
                        {
                            z = w;
                            s = r;
                        }
                        else
                        {
                            l = i;
                            if (_e[i] == 0.0)
                            {
                                // A zero pivot, from a repeated eigenvalue, is replaced by eps *
                                // norm so that no division by zero occurs.
                                _h[i][n] = (w != 0.0) ? -r / w : -r / (eps * norm);
                            }
                            else
                            {
                                // Solve the real equations.
                                x = _h[i][i + 1];
                                y = _h[i + 1][i];
                                q = (_d[i] - p) * (_d[i] - p) + _e[i] * _e[i];
                                t = (x * s - z * r) / q;
                                _h[i][n] = t;
                                _h[i + 1][n] = (System.Math.Abs(x) > System.Math.Abs(z)) ? (-r - w * t) / x : (-s - y * t) / z;
                            }

                            // Overflow control.
                            t = System.Math.Abs(_h[i][n]);
                            // The column is rescaled once t^2 exceeds 1/eps, so that the rows
                            // still to be solved cannot overflow.
                            if ((eps * t) * t > 1)
                            {
                                for (int j = i; j <= n; j++)
                                {
                                    _h[j][n] = _h[j][n] / t;
                                }
                            }
                        }
                    }
                }
                else if (q < 0)
                {
                    // Complex vector.
                    int l = n - 1;

                    // The last vector component is imaginary, so the matrix is triangular.
                    if (System.Math.Abs(_h[n][n - 1]) > System.Math.Abs(_h[n - 1][n]))
                    {
                        _h[n - 1][n - 1] = q / _h[n][n - 1];
                        _h[n - 1][n] = -(_h[n][n] - p) / _h[n][n - 1];
                    }
                    else
                    {
                        Cdiv(0.0, -_h[n - 1][n], _h[n - 1][n - 1] - p, q);
                        _h[n - 1][n - 1] = _cdivr;
                        _h[n - 1][n] = _cdivi;
                    }
                    _h[n][n - 1] = 0.0;
                    _h[n][n] = 1.0;
                    for (int i = n - 2; i >= 0; i--)
                    {
                        double ra = 0.0;
                        double sa = 0.0;
                        double vr, vi;
                        for (int j = l; j <= n; j++)
                        {
                            ra = ra + _h[i][j] * _h[j][n - 1];
                            sa = sa + _h[i][j] * _h[j][n];
                        }
                        w = _h[i][i] - p;

                        if (_e[i] < 0.0)
                        {
                            z = w;
                            r = ra;
                            s = sa;
                        }
                        else
                        {
                            l = i;
                            if (_e[i] == 0)
                            {
                                Cdiv(-ra, -sa, w, q);
                                _h[i][n - 1] = _cdivr;
                                _h[i][n] = _cdivi;
                            }
                            else
                            {
                                // Solve the complex equations.
                                x = _h[i][i + 1];
                                y = _h[i + 1][i];
                                vr = (_d[i] - p) * (_d[i] - p) + _e[i] * _e[i] - q * q;
                                vi = (_d[i] - p) * 2.0 * q;
                                if (vr == 0.0 && vi == 0.0)
                                {
                                    // The same perturbation, used when the complex pivot is
                                    // exactly zero.
                                    vr = eps * norm * (System.Math.Abs(w) + System.Math.Abs(q) + System.Math.Abs(x) + System.Math.Abs(y) + System.Math.Abs(z));
                                }
                                Cdiv(x * r - z * ra + q * sa, x * s - z * sa - q * ra, vr, vi);
                                _h[i][n - 1] = _cdivr;
                                _h[i][n] = _cdivi;
                                if (System.Math.Abs(x) > (System.Math.Abs(z) + System.Math.Abs(q)))
                                {
                                    _h[i + 1][n - 1] = (-ra - w * _h[i][n - 1] + q * _h[i][n]) / x;
                                    _h[i + 1][n] = (-sa - w * _h[i][n] - q * _h[i][n - 1]) / x;
                                }
                                else
                                {
                                    Cdiv(-r - y * _h[i][n - 1], -s - y * _h[i][n], z, q);
                                    _h[i + 1][n - 1] = _cdivr;
                                    _h[i + 1][n] = _cdivi;
                                }
                            }

                            // Overflow control.
                            t = System.Math.Max(System.Math.Abs(_h[i][n - 1]), System.Math.Abs(_h[i][n]));
                            if ((eps * t) * t > 1)
                            {
                                for (int j = i; j <= n; j++)
                                {
                                    _h[j][n - 1] = _h[j][n - 1] / t;
                                    _h[j][n] = _h[j][n] / t;
                                }
                            }
                        }
                    }
                }
            }

            // Back transformation to the eigenvectors of the original matrix.
            for (int j = nn - 1; j >= low; j--)
            {
                for (int i = low; i <= high; i++)
                {
                    z = 0.0;
                    for (int k = low; k <= System.Math.Min(j, high); k++)
                    {
                        z = z + _v[i][k] * _h[k][j];
                    }
                    _v[i][j] = z;
                }
            }
        }
    }
}
