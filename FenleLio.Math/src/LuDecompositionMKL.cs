namespace FenleLio.Math
{
	using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using FenleLio.Framework;

	/// <summary>
	/// Provides LU related operations on a matrix, making calls to the Intel MKL.
	/// This is an unmanaged DLL wrapper.
	/// </summary>
	public class LuDecompositionMKL : IDirectMatrixSolver
	{
		private int _n;
		private bool _isDecomposed;
		/// <summary>
		/// Column-major storage as the native LAPACK routines expect: element (r, c) sits at r + c
		/// * n.
		/// </summary>
		private double[] _lu;
		/// <summary>
		/// Pivot indices from dgetrf are 1-based, and pivot i swaps row i with row _ipiv[i]; stays
		/// null until Decompose runs.
		/// </summary>
		private int[] _ipiv;

		/// <summary>
		/// DLL import definition.
		/// </summary>
		/// <param name="n">Parameter n.</param>
		/// <param name="m">Parameter m.</param>
		/// <param name="a">Parameter a.</param>
		/// <param name="lda">Parameter lda.</param>
		/// <param name="ipiv">Parameter ipiv.</param>
		/// <param name="info">Parameter info.</param>
		[DllImport("mkl_rt.dll", EntryPoint = "dgetrf", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void dgetrf(ref int n, ref int m, [In][Out] double[] a, ref int lda, [Out] int[] ipiv, ref int info);

		/// <summary>
		/// DLL import definition.
		/// </summary>
		/// <param name="trans">Parameter trans.</param>
		/// <param name="n">Parameter n.</param>
		/// <param name="nrhs">Parameter nrhs.</param>
		/// <param name="a">Parameter a.</param>
		/// <param name="lda">Parameter lda.</param>
		/// <param name="ipiv">Parameter ipiv.</param>
		/// <param name="b">Parameter b.</param>
		/// <param name="ldb">Parameter ldb.</param>
		/// <param name="info">Parameter info.</param>
		[DllImport("mkl_rt.dll", EntryPoint = "dgetrs", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void dgetrs(ref char trans, ref int n, ref int nrhs, [In] double[] a, ref int lda, [In] int[] ipiv, [In][Out] double[] b, ref int ldb, ref int info);

		/// <summary>
		/// Initializes a new instance of the <see cref="LuDecompositionMKL"/> class,
		/// copying all the matrix data for internal use.
		/// </summary>
		/// <param name="A">Matrix A, must be square matrix.</param>
		public LuDecompositionMKL(double[][] A)
		{
			_n = A.Length;
			_isDecomposed = false;
			if (A[0].Length != _n)
			{
				throw new ArgumentException("Cannot perform LU Decomposition of non-square matrix.");
			}

			_lu = new double[_n * _n];
			for (int r = 0; r < _n; r++)
			{
				for (int c = 0; c < _n; c++)
				{
					// Example for n = 3: A[1][2] goes to 1 + 2 * 3 = 7.
					_lu[r + (c * _n)] = A[r][c];
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LuDecompositionMKL"/> class,
		/// using the array directly by reference.
		/// </summary>
		/// <param name="A">Matrix A, must be square matrix.</param>
		/// <param name="n">Dimension parameter n.</param>
		public LuDecompositionMKL(double[] A, int n)
		{
			_n = n;
			_isDecomposed = false;
			if (A.Length != _n * _n)
			{
				throw new ArgumentException("Wrong dimensions.");
			}

			// The caller's array is taken by reference and overwritten by the factorization, so it
			// must already be column-major.
			_lu = A;
		}

		/// <summary>
		/// Description property.
		/// </summary>
		public string Description
		{
			get { return "IntelMKL-LU"; }
		}

		/// <summary>
		/// Gets the number of rows in this matrix.
		/// </summary>
		public int N
		{
			get { return _n; }
		}

		/// <summary>
		/// Gets the pivot vector.
		/// </summary>
		[Browsable(false)]
		public int[] Pivot
		{
			get { return _ipiv; }
		}

		/// <summary>
		/// Apply the LU decomposition to the internal A matrix.  The result of the factorization
		/// is stored internally in _lu, and the pivot operations are stored in the array _ipiv,
		/// to be used later by the solve method.
		/// </summary>
		public void Decompose()
		{
			int info = 0;
			_ipiv = new int[_n];
			// info reports singularity or bad arguments but is not checked, and neither is a zero
			// diagonal in U.
			dgetrf(ref _n, ref _n, _lu, ref _n, _ipiv, ref info);
			_isDecomposed = true;
		}

		/// <summary>
		/// Solves the system of equations.
		/// </summary>
		/// <param name="b">The right hand side vector.</param>
		/// <returns>Solution to Ax=b.</returns>
		public double[] Solve(double[] b)
		{
			if (b.Length != _n)
			{
				throw new ArgumentException("Length of array b not equal to matrix column count.");
			}

			if (!_isDecomposed)
			{
				Decompose();
			}

			char notrans = 'N';
			int onecol = 1;
			int info = 0;

			// b will be overwritten, so copy to keep the original RHS value.
			double[] thecopy = new double[_n];
			b.CopyTo(thecopy, 0);
			// 'N' solves A x = b without transposition, using the factors and pivots from dgetrf;
			// info is not checked.
			dgetrs(ref notrans, ref _n, ref onecol, _lu, ref _n, _ipiv, thecopy, ref _n, ref info);
			return thecopy;
		}
	}
}
