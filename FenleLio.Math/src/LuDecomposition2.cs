namespace FenleLio.Math
{
	using System;
	using System.ComponentModel;
	using FenleLio.Framework;

	/// <summary>
	/// Provides LU related operations on a matrix.
	/// </summary>
	public class LuDecomposition2 : IDirectMatrixSolver
	{
		/// <summary>
		/// Row i of the factors is stored in _lu[i]: L below the diagonal with an implied unit
		/// diagonal, U on and above it.
		/// </summary>
		private int _n;
		private bool _isDecomposed;
		private double[][] _lu;
		private bool _usePivoting;
		private int[] _pivotIndex;
		/// <summary>
		/// Scratch column shared by Decompose and Solve(double[]), so that Solve returns this same
		/// buffer and the next call overwrites it.
		/// </summary>
		private double[] _kCol;

		/// <summary>
		/// Initializes a new instance of the <see cref="LuDecomposition2"/> class,
		/// copying all the matrix data for internal use.
		/// </summary>
		/// <param name="A">Matrix A, must be square matrix.</param>
		/// <param name="usePivoting">Boolean option to use pivoting.</param>
		public LuDecomposition2(IMatrix A, bool usePivoting = true)
		{
			if (!A.IsSquare)
			{
				throw new ArgumentException("Cannot perform LU Decomposition of non-square matrix.");
			}

			_n = A.Columns;
			_isDecomposed = false;
			_usePivoting = usePivoting;
			// ExtractData gives the factorization its own arrays, so later changes to A do not
			// reach it.
			_lu = A.ExtractData();
			_kCol = new double[_n];
			// Row swaps move the entries of this array together with the rows of _lu, so after
			// decomposition entry i holds the original index of the row now at position i.
			_pivotIndex = new int[_n];   // entry i holds the new index of the row originally at location i
			for (int i = 0; i < _n; ++i)
			{
				_pivotIndex[i] = i;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LuDecomposition2"/> class,
		/// using the jagged array directly by reference and overwriting its contents.
		/// </summary>
		/// <param name="A">Matrix A, must be a square jagged array.</param>
		/// <param name="usePivoting">Boolean option to use pivoting.</param>
		public LuDecomposition2(double[][] A, bool usePivoting = true)
		{
			if (A.Length != A[0].Length)
			{
				throw new ArgumentException("Cannot perform LU Decomposition of non-square matrix.");
			}

			_n = A.Length;
			_isDecomposed = false;
			_usePivoting = usePivoting;
			// The caller's array is factored in place; after Decompose its rows hold L and U and
			// may have been reordered.
			_lu = A;
			_kCol = new double[_n];
			_pivotIndex = new int[_n];   // entry i holds the new index of the row originally at location i
			for (int i = 0; i < _n; ++i)
			{
				_pivotIndex[i] = i;
			}
		}

		/// <summary>
		/// Description property.
		/// </summary>
		public string Description
		{
			get { return string.Format("FenleLio-LU2{0}", _usePivoting ? "wPiv" : "woPiv"); }
		}

		/// <summary>
		/// Gets the number of rows in this matrix.
		/// </summary>
		public int N
		{
			get { return _n; }
		}

		/// <summary>
		/// Gets the LU factorization.
		/// </summary>
		[Browsable(false)]
		public double[][] LU
		{
			get { return _lu; }
		}

		/// <summary>
		/// Gets the pivot vector.
		/// </summary>
		[Browsable(false)]
		public int[] Pivot
		{
			get { return _pivotIndex; }
		}

		/// <summary>
		/// Apply the LU decomposition to the internal matrix.
		/// </summary>
		public void Decompose()
		{
			// Decompose does not check _isDecomposed; a second call factors the already factored
			// data again.
			if (_usePivoting)
			{
				DecomposeWithPivoting();
			}
			else
			{
				DecomposeWithoutPivoting1();
			}

			_isDecomposed = true;
		}

		/// <summary>
		/// Row (or Doolittle) version of LU factorization, preform the algorithm in the natural order
		/// (from top row to bottom row). This version doesn't use the _pivotIndex for applying pivoting.
		/// </summary>
		private void DecomposeWithoutPivoting1()
		{
			// perform LU Decomposition in place, from top row to bottom row.
			for (int k = 0; k < _lu.Length; ++k)
			{
				// No pivoting and no zero check: a zero pivot row[k] yields infinities or NaN in
				// later rows instead of an exception.
				double[] row = _lu[k];
				for (int i = k + 1; i < _lu.Length; ++i)
				{
					double[] row2 = _lu[i];
					double factor = row2[k] / row[k];
					for (int j = (k + 1); j < row2.Length; ++j)
					{
						row2[j] = row2[j] - factor * row[j];
					}

					// The multiplier goes where the eliminated entry was, forming the strict lower
					// part of L.
					row2[k] = factor;
				}
			}
		}

		/// <summary>
		/// Column (or Crout) version of LU factorization, this doesn't use pivoting.
		/// </summary>
		private void DecomposeWithoutPivoting2()
		{
			// Decompose matrix into L & U by left-looking algorithm
			// with the jik loop ordering for the level-2 BLAS
			for (int j = 0; j < _kCol.Length; ++j)
			{
				double[] _luj = _lu[j];
				for (int i = 0; i < _kCol.Length; ++i)
				{
					_kCol[i] = _lu[i][j];
				}

				for (int i = 0; i < _kCol.Length; ++i)
				{
					// Entries above the diagonal take min(i, j) = i terms (U); entries below take
					// j terms before being divided by the pivot (L).
					int indMax = Math.Min(i, j);
					double[] _lurowi = _lu[i];
					double s = 0.0;

					// Compute diagonal element
					for (int k = 0; k < indMax; ++k)
					{
						s += _lurowi[k] * _kCol[k];
					}
					// _kCol is updated as well, because the sums for later rows in this column
					// read the freshly computed entries.
					_lurowi[j] = (_kCol[i] -= s);
				}

				// Compute multipliers
				double diagJJ = _luj[j];
				for (int i = j + 1; i < _lu.Length; ++i)
				{
					_lu[i][j] /= diagJJ;
				}
			}
		}

		/// <summary>
		/// Apply the LU decomposition to internal matrix with column based pivoting.
		/// </summary>
		private void DecomposeWithPivoting()
		{
			// Decompose matrix into L & U by Crout's method (a form of level-2 BLAS).
			// with the column-based pivoting scheme, and the jik loop ordering.
			double[] luRow;
			for (int j = 0; j < _lu.Length; ++j)
			{
				// load a column of _lu into _kCol
				for (int i = 0; i < _n; ++i)
				{
					_kCol[i] = _lu[i][j];
				}

				// apply the triangular matrix _lhs
				// to the transformed matrix column = _kCol
				for (int i = 0; i < _n; ++i)
				{
					// process elements from top down
					// start with the row index of the current matrix element
					int indMax = Math.Min(i, j);

					luRow = _lu[i];
					double temp2 = 0.0;
					for (int kk = 0; kk < indMax; kk++)
					{
						temp2 += luRow[kk] * _kCol[kk];
					}

					_kCol[i] -= temp2;
					luRow[j] = _kCol[i];
				}

				// Partial pivoting: look for the largest magnitude in column j on or below the
				// diagonal; ties keep the upper row.
				int k = j;
				for (int i = j; i < _n; ++i)
				{
					if (Math.Abs(_lu[i][j]) > Math.Abs(_lu[k][j]))
					{
						k = i;
					}
				}

				int temp = 0;
				if (k > j)
				{
					// swap
					temp = _pivotIndex[j];
					_pivotIndex[j] = _pivotIndex[k];
					_pivotIndex[k] = temp;
					// Whole row references are swapped, so the L multipliers already stored in
					// earlier columns move with their rows.
					luRow = _lu[j];
					_lu[j] = _lu[k];
					_lu[k] = luRow;
				}

				// IsZero may use a tolerance; a pivot below it stops the factorization, leaving
				// _lu partly factored and _isDecomposed false.
				if (_lu[j][j].IsZero())
				{
					// we failed...
					throw new InvalidOperationException("Matrix with pivoting is singular.");
				}

				for (int i = j + 1; i < _n; ++i)
				{
					// Example: a column of 4, 2 below a pivot of 8 gives multipliers 0.5 and 0.25.
					_lu[i][j] = _lu[i][j] / _lu[j][j];
				}
			}
		}

		/// <summary>
		/// Solves the system of equations.
		/// </summary>
		/// <param name="b">The right hand side vector.</param>
		/// <returns>Solution vector x.</returns>
		public double[] Solve(double[] b)
		{
			if (!_isDecomposed)
			{
				this.Decompose();
			}

			// An implicit Decompose runs before the length check, so a wrong-length b still
			// triggers factorization.
			if (b.Length != _n)
			{
				throw new ArgumentException("Cannot solve system of equations, wrong number of rows.");
			}

			// Copy right hand side with pivoting
			if (_usePivoting)
			{
				for (int i = 0; i < _kCol.Length; ++i)
				{
					// Applies the row permutation: the RHS entry for factored row i comes from
					// original row _pivotIndex[i].
					_kCol[i] = b[_pivotIndex[i]];
				}
			}
			else
			{
				for (int i = 0; i < _kCol.Length; ++i)
				{
					_kCol[i] = b[i];
				}
			}


			// Solve LU*Xcol = _kCol by back substitution
			BackSubstitution(_kCol);
			// The returned array is the shared _kCol buffer; callers that keep it must copy it
			// before solving again.
			return _kCol;
		}

		/// <summary>
		/// Solves the system of equations.
		/// </summary>
		/// <param name="b">The right hand side matrix.</param>
		/// <returns>Solution matrix X.</returns>
		public IMatrix Solve(IMatrix b)
		{
			if (!_isDecomposed)
			{
				Decompose();
			}

			if (b.Rows != _n)
			{
				throw new ArgumentException("Cannot solve system of equations, wrong number of rows.");
			}

			int nx = b.Columns;

			if (_usePivoting)
			{
				// Copy right hand side with pivoting
				b = b.Submatrix(_pivotIndex, 0, nx - 1);
			}

			Matrix X = new Matrix(this._n, nx);

			// Solve LU*X = B(piv,:) by back substitution
			for (int k = 0; k < nx; ++k)
			{
				// ExtractColumn yields a separate array that BackSubstitution overwrites in place.
				double[] bk = b.ExtractColumn(k);
				this.BackSubstitution(bk);
				X.SetColumn(k, bk);
			}

			return X;
		}

		// BackSubstitution for vector b
		// Solve LU*sol = b
		private void BackSubstitution(double[] b)
		{
			// where 
			// LU = Lower triangular factor * Upper triangular factor = P * A;
			// and
			// sol = Solution to original system A * sol = vector_b
			// 

			// In this computation we assume that the diagonal of Lower
			// triangular factor is all '1', so, no division is actually
			// performed on the forward path.

			// perform forward path
			for (int k = 0; k < b.Length; ++k)
			{
				// use the kth _lu row
				double[] rowK = _lu[k];
				// Forward pass for L y = b; L has a unit diagonal, so no division is needed.
				double temp = b[k];
				for (int i = 0; i < k; ++i)
				{
					temp -= rowK[i] * b[i];
				}

				b[k] = temp;
			}


			// perform backward path
			for (int k = _n - 1; k > -1; --k)
			{
				double[] _luk = _lu[k];
				double temp = b[k];
				for (int i = k + 1; i < b.Length; ++i)
				{
					temp -= _luk[i] * b[i];
				}

				// divide by the diagonal
				b[k] = temp / _luk[k];
			}
		}

		/// <summary>
		/// Apply the LU decomposition to the internal matrix.
		/// </summary>
		/// <returns>The inverse as a matrix.</returns>
		public IMatrix InverseMatrix()
		{
			return new Matrix(Inverse());
		}

		/// <summary>
		/// Apply the LU decomposition to the internal matrix.
		/// </summary>
		/// <returns>The inverse as a 2D array.</returns>
		public double[][] Inverse()
		{
			if (!_isDecomposed)
			{
				this.Decompose();
			}

			double[][] inverseArray = new double[_n][];
			for (int i = 0; i < _n; ++i)
			{
				inverseArray[i] = new double[_n];
			}

			double[] b = new double[_n];

			for (int j = 0; j < _n; ++j)
			{
				for (int i = 0; i < _n; ++i)
				{
					b[i] = 0.0;
				}
				b[j] = 1.0;   // set the right hand side vector to j-th elementary vector


				// Forward path: 
				for (int k = 0; k < _n; ++k)
				{
					double[] _luk = _lu[k];
					double temp = b[k];
					// Starts at j because entries of the j-th unit vector above j stay zero during
					// the forward pass.
					for (int i = j; i < k; ++i)
					{
						temp -= _luk[i] * b[i];
					}

					b[k] = temp;
				}


				// Backward path
				for (int k = _n - 1; k > -1; --k)
				{
					double[] _luk = _lu[k];
					double temp = b[k];
					for (int i = k + 1; i < _n; ++i)
					{
						temp -= _luk[i] * b[i];
					}

					// divide by the diagonal
					b[k] = temp / _luk[k];
				}

				// put the solution vector in jth column of matrix X
				int pivotind = _pivotIndex[j]; // adjust for the pivoting in matrix rows

				for (int i = 0; i < _n; ++i)
				{
					inverseArray[i][pivotind] = b[i];
				}
			}

			return inverseArray;
		}
	}
}
