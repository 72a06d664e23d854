using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// A matrix is a rectangular or square array of numbers in m rows or n columns.
    /// </summary>
    public interface IMatrix: IPersistable, IImmutable
    {
        /// <summary>
        /// The value of the cell at the ith row and jth column.
        /// </summary>
        /// <param name="i">Row</param>
        /// <param name="j">Column</param>
        double this[int i, int j] { get; set;}
        /// <summary>
        /// Adds this matrix and the matrix argument.
        /// </summary>
        /// <param name="A">Matrix to add to this matrix.</param>
        /// <returns>The result of the addition.</returns>
        IMatrix Add(IMatrix A);
        /// <summary>
        /// Extracts the ith column of the matrix
        /// </summary>
        /// <param name="col">Column within the matrix to extract.</param>
        /// <returns>The ith column of the array.</returns>
        double[] ExtractColumn(int col);
        /// <summary>
        /// Extracts the contents of the matrix to a new row x col array.
        /// </summary>
        double[][] ExtractData();
        /// <summary>
        /// Extracts the ith row of the matrix
        /// </summary>
        /// <param name="row">Row withing the matrix to extract.</param>
        /// <returns>The ith row of the array.</returns>
        double[] ExtractRow(int row);
        /// <summary>
        /// Computes the Frobenius norm, which is the square root of the sum of the squares of all entries in A.
        /// </summary>
        double FrobeniusNorm { get; }
        /// <summary>
        /// Computes the infinite norm, which is the largest row sum of the matrix.
        /// </summary>
        double InfinityNorm { get; }
        /// <summary>
        /// Computes the inverse of which matrix A is the multiplicative inverse.
        /// </summary>
        IMatrix Inverse { get; }
        /// <summary>
        /// This matrix is multiplied by the argument matrix and the result is returned.
        /// </summary>
        /// <param name="A"></param>
        /// <returns>Result of matrix multiplication.</returns>
        IMatrix MatrixMultiply(IMatrix A);
        /// <summary>
        ///Computes the 1 norm, which is the largest column sum of the matrix.
        /// </summary>
        double Norm1 { get; }

        IMatrix ScalarMultiply(double s);
        /// <summary>
        /// Takes a matrix right-hand side, unlike IDirectMatrixSolver.Solve, which takes an array.
        /// </summary>
        IMatrix Solve(IMatrix rhs);
        /// <summary>
        /// The overloads take each axis either as an index range or as an explicit index list,
        /// giving four combinations.
        /// </summary>
        IMatrix Submatrix(int i0, int i1, int j0, int j1); // rows and columns
        IMatrix Submatrix(int i0, int i1, IList<int> c);  // rows, columns
        IMatrix Submatrix(IList<int> r, int j0, int j1); // rows columns
        IMatrix Submatrix(IList<int> r, IList<int> c);
        IMatrix Subtract(IMatrix A);
        IMatrix Transpose();
        /// <summary>
        /// Determinant, Trace and Inverse are defined only for square matrices, and IsSquare lets
        /// callers check first.
        /// </summary>
        double Determinant { get; }

        bool IsSquare { get; }
        bool IsSymmetric { get;}
        double Trace { get;}

        /// <summary>
        /// ExtractData returns Rows arrays, each Columns long.
        /// </summary>
        int Rows { get; }
        int Columns { get; }

    }
}
