using System;
using System.ComponentModel;
using FenleLio.Framework;
namespace FenleLio.Math
{
    /// <summary>
    /// Solves a square system by factoring a block-partitioned matrix in place, one block column at
    /// a time, then doing forward and back substitution on the assembled global factor.
    /// </summary>
    public class BlockLuDecomposition : IDirectMatrixSolver
    {
        int _n;
        int _nBlocks;
        bool _isDecomposed;
        BlockMatrix _a;
        double[][] _lu;
        // This constructor performs a square partition
        // with n partitions in each direction
        public BlockLuDecomposition(IMatrix A, int n)
        {
            if (!A.IsSquare)
            {
                throw new ArgumentException("Cannot perform LU Decomposition of non-square matrix.");
            }
            // The blocks are copied out of A by PartitionMatrix, so the factorization overwrites
            // the block copies and leaves A unchanged.
            this._a = BlockMatrix.PartitionMatrix(A, n);
            this._n = A.Columns;
            this._nBlocks = n;
            this._isDecomposed = false;
            if(!this._a.DefineMap())
            {
                throw new ArgumentException("Error defining map for BlockMatrix");
            }
        }
        /// <summary>
        /// The given BlockMatrix is kept by reference, so Decompose overwrites its blocks with the
        /// L and U factors.
        /// </summary>
        public BlockLuDecomposition(BlockMatrix blockA)
        {
            if (blockA.Rows != blockA.Columns)
            {
                throw new ArgumentException("Cannot perform LU Decomposition of non-square matrix.");
            }
            // The same count of row and column blocks is required because the elimination walks
            // the diagonal blocks [k, k].
            if (blockA.RowBlockCount != blockA.ColumnBlockCount)
            {
                throw new ArgumentException("Cannot perform LU Decomposition of non-square matrix.");
            }
            this._a = blockA;
            this._n = blockA.Columns;
            this._nBlocks = blockA.RowBlockCount;
            this._isDecomposed = false;
            if (!this._a.DefineMap())
            {
                throw new ArgumentException("Error defining map for BlockMatrix");
            }
        }
        public void Decompose()
        {
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Restart();
            // nBlocks = number of block rows and columns in the matrix
            for (int iTriangle = 0; iTriangle < _nBlocks - 1; iTriangle++)
            {
                LightMatrix Atemp = this._a[iTriangle, iTriangle];
                // Perform Diagonal LU Decomposition
                LuDecomposition2 diagLU = new LuDecomposition2(Atemp.Data, false);
                diagLU.Decompose();
                Console.WriteLine("LU Decompose: {0}", sw.Elapsed.TotalMilliseconds);
                sw.Restart();
                for (int j = iTriangle + 1; j < _nBlocks; j++)
                {
                    LightMatrix Aji = this._a[j, iTriangle];
                    // Column block below the diagonal becomes L[j,i] = A[j,i] / U[i,i].
                    UpperTriangleSolve(Atemp, Aji);
                }
                Console.WriteLine("UpperTriangleSolve: {0}", sw.Elapsed.TotalMilliseconds);
                sw.Restart();
                for (int j = iTriangle + 1; j < _nBlocks; j++)
                {
                    LightMatrix Aij = this._a[iTriangle, j];
                    // Row block right of the diagonal becomes U[i,j] = L[i,i] \ A[i,j], with the
                    // unit diagonal of L implied.
                    LowerTriangleSolve(Atemp, Aij);
                }
                Console.WriteLine("LowerTriangleSolve: {0}", sw.Elapsed.TotalMilliseconds);
                sw.Restart();
                for (int j = iTriangle + 1; j < _nBlocks; j++)
                {
                    for (int k = iTriangle + 1; k < _nBlocks; k++)
                    {
                        // Schur complement update A[j,k] -= L[j,i] * U[i,k]; it needs both solve
                        // loops finished first.
                        this._a[j, k].Subtract(this._a[j, iTriangle] * this._a[iTriangle, k]);
                    }
                }
                Console.WriteLine("Update A Calculation: {0}", sw.Elapsed.TotalMilliseconds);
                sw.Restart();
            }
            // The last diagonal block gets no trailing update of its own, so it is factored after
            // the loop.
            LuDecomposition2 diagLU2 = new LuDecomposition2(this._a[_nBlocks - 1, _nBlocks - 1].Data, false);
            diagLU2.Decompose();
            Console.WriteLine("LU11 Decompose: {0}", sw.Elapsed.TotalMilliseconds);
            sw.Restart();
            // The blocks are flattened into full rows so Solve can run plain substitution over the
            // n-by-n combined L and U.
            _lu = new double[_n][];
            for (int i = 0; i < _n; ++i)
            {
                _lu[i] = _a.Row(i);
            }
            Console.WriteLine("Allocate and Copy Global LU: {0}", sw.Elapsed.TotalMilliseconds);
            sw.Restart();
            this._isDecomposed = true;
       }
        // U is an upper triangle matrix
        // A is a given matrix (which we want to rewrite)
        // The solution is X = A/U. Which is the same as solving
        // X * U = A --> So we're finding X. 
        // Here, we solve for X; U also is assumed to have nonzero entries on the diagonal.
        // As such, the rewritten A will contain X as its resulting output.
        // Here we solve A = A/U for A.  (U is Upper triangle)
        // Listing 1035
        public void UpperTriangleSolve(LightMatrix U, LightMatrix A)
        {
            if (U.Columns != U.Rows)
            {
                throw new ArgumentException("U matrix must be square");
            }
            if (U.Columns != A.Columns)
            {
                throw new ArgumentException("A.Columns must equal U.Rows");
            }
            int m = A.Rows;
            int n = A.Columns;
            LightMatrix X = A;

            for (int j = 0; j < n; j++)
            {
                double[] ujColumn = U.Column(j); // Get the entire j'th column; in matlab you might write u(:, j)
                for (int i = 0; i < m; i++)
                {
                    // X is the same object as A, so this row already holds the solved entries for
                    // k < j.
                    double[] xiRow = X.Row(i); // Get entire i'th row; in matlab you'd write x(i, :)
                    double sum = 0;
                    for (int k = 0; k < j; k++)
                    {
                        sum += xiRow[k] * ujColumn[k];
                    }
                    // A[i, j] still holds the original value here, since only column j of row i is
                    // being replaced.
                    X[i, j] = (A[i, j] - sum) / ujColumn[j];
                }
            }
        }
        // Listing 1035
        // L is the lower triangular part of the given matrix
        // The solution is X = L\A. Which is the same as solving
        // L * X = A --> So we're finding X. It is assumed that L has ones on the diagonal.
        // As such, the rewritten A will contain X as its resulting output.
        // Here we solve A = L\A.  (L is Lower triangle)
        public void LowerTriangleSolve(LightMatrix L, LightMatrix A)
        {
            if (L.Columns != L.Rows)
            {
                throw new ArgumentException("L matrix must be square");
            }
            if (L.Rows != A.Rows)
            {
                throw new ArgumentException("A.Columns must equal U.Rows");
            }
            int m = A.Rows;
            int n = A.Columns;
            LightMatrix X = A;

            for (int j = 0; j < n; j++)
            {
                // xCol is a copy that is updated in step with X so the sum reads solved entries
                // for k < i.
                double[] xCol = X.Column(j); // Get the entire j'th column; in matlab you might write x(:, j)
                for (int i = 0; i < m; i++)
                {
                    double[] ljRow = L.Row(i); // Get entire i'th row; in matlab you'd write l(i, :)
                    double sum = 0;
                    for (int k = 0; k < i; k++)
                    {
                        sum += ljRow[k] * xCol[k];
                    }
                    X[i, j] = (xCol[i] = (A[i, j] - sum));
                }
            }
        }
        // Listing 1037
        public static void AminuBtimesC(LightMatrix A, LightMatrix B, LightMatrix C)
        {
            if (B.Columns != C.Rows)
            {
                throw new ArgumentException("Matrix dimensions are not valid.");
            }
            if (A.Rows != B.Rows)
            {
                throw new ArgumentException("Matrix dimensions are not valid.");
            }
            if (A.Columns != C.Columns)
            {
                throw new ArgumentException("Matrix dimensions are not valid.");
            }
            for (int j = 0; j < A.Columns; j++)
            {
                double[] colC = C.Column(j);
                for (int i = 0; i < A.Rows; i++)
                {
                    double[] rowB = B.Row(i);
                    A[i, j] = A[i, j] - MatrixUtility.DotProduct(rowB, colC);
                }
            }
        }
        public double[] Solve(double[] bIn)
        {
            // Works on a copy so the caller's right-hand side is left unchanged.
            double[] b = new double[bIn.Length];
            bIn.CopyTo(b, 0);
            // The first Solve factors the matrix; later calls reuse the stored factor.
            if (!this._isDecomposed)
            {
                this.Decompose();
            }
            if (b.Length != this._n)
            {
                throw new ArgumentException("Cannot solve system of equations, wrong number of rows.");
            }
            int i;
            int j;
            // Forward substitution with unit-diagonal L, read from the strict lower part of each
            // row.
            for (i = 0; i < b.Length; ++i)
            {
                double[] LURow = this._lu[i];
                double sum = b[i];
                for (j = 0; j < i; ++j)
                {
                    sum -= LURow[j] * b[j];
                }
                b[i] = sum;
            }
            // Back substitution with U, which includes the diagonal of the combined factor.
            for (i = this._n - 1; i > -1; --i)
            {
                double[] LURow = this._lu[i];
                double sum = b[i];
                for (j = i + 1; j < b.Length; ++j)
                {
                    sum -= LURow[j] * b[j];
                }
                b[i] = sum / LURow[i];
            }
            return b;
        }
        public string Description => "BlockLU";

        public int N => this._n;

        [Browsable(false)]
        public double[][] LU => this._lu;
    }
}
