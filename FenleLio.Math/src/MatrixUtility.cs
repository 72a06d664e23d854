namespace FenleLio.Math
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Provides utility operations on matrices.
	/// </summary>
	public static class MatrixUtility
	{
		/// <summary>
		/// Computes the accelerations of constrained and unconstrained degrees of freedom.
		/// </summary>
		/// <param name="mass">Mass matrix</param>
		/// <param name="accel">Acceleration vector</param>
		/// <param name="force">Force or load vector</param>
		/// <param name="cDOFs">List of constrained degrees of freedom</param>
		/// <param name="cAccel">Resltant constrained and unconstrained accelerations</param>
		/// <param name="cForce">Resultant unconstrained and constrained forces</param>
		public static void SolvePhysicallyConstrainedSystem(
			IMatrix mass,
			ColumnVector accel,
			ColumnVector force,
			IList<int> cDOFs,
			out double[] cAccel,
			out double[] cForce)
		{
			// Indices in cDOFs are prescribed accelerations; the rest (fDOFs) are solved for, so
			// every index must be in range 0 to n-1.
			int n = accel.Count;

			IList<int> fDOFs = new List<int>();
			for (int i = 0; i < n; i++)
			{
				// List Contains makes this quadratic in n; duplicate constrained indices would
				// subtract their column twice below.
				if (!cDOFs.Contains(i))
				{
					fDOFs.Add(i);
				}
			}

			IMatrix known = force.Submatrix(fDOFs, 0, 0);
			foreach (int i in cDOFs)
			{
				IMatrix temp = mass.Submatrix(fDOFs, i, i);
				// Moves known accelerations to the right side: f_free - M[free, c] * a_c.
				known = known.Subtract(temp.ScalarMultiply(accel[i]));
			}

			// Needs the free-free mass block to be nonsingular; with no free DOFs this is an empty
			// system.
			IMatrix sol = mass.Submatrix(fDOFs, fDOFs).Solve(known);

			cAccel = new double[n];
			for (int i = 0; i < cDOFs.Count; i++)
			{
				cAccel[cDOFs[i]] = accel[cDOFs[i]];
			}

			for (int i = 0; i < fDOFs.Count; i++)
			{
				cAccel[fDOFs[i]] = sol[i, 0];
			}

			cForce = new double[n];
			foreach (int i in cDOFs)
			{
				// Reaction force = M[i, :] * a - f[i], using the full acceleration vector.
				double row = -force[i];

				double[] extrow = mass.ExtractRow(i);

				for (int j = 0; j < n; j++)
				{
					row += extrow[j] * cAccel[j];
				}

				// Entries for free DOFs are left at zero.
				cForce[i] = row;
			}
		}

		/// <summary>
		/// Compute dot product between two vectors.
		/// </summary>
		/// <param name="a">First vector.</param>
		/// <param name="b">Second vector.</param>
		/// <returns>Dot product.</returns>
		public static double DotProduct(double[] a, double[] b)
		{
			if (a.Length != b.Length)
			{
				throw new InvalidOperationException("Lists must have same length.");
			}

			double dotProd = 0.0;
			for (int i = 0; i < a.Length; i++)
			{
				dotProd += a[i] * b[i];
			}

			return dotProd;
		}

		/// <summary>
		/// Computes the dot product of row vector (RowVector) with column vector (ColumnVector).
		/// </summary>
		/// <param name="a">Row vector.</param>
		/// <param name="b">Column vector.</param>
		/// <returns>A scalar value, result of the dot product operation.</returns>
		public static double DotProduct(RowVector a, ColumnVector b)
		{
			if (a.Count != b.Count)
			{
				throw new InvalidOperationException("Vectors must have same length.");
			}

			double dotProd = 0.0;
			for (int i = 0; i < a.Count; ++i)
			{
				dotProd += a[i] * b[i];
			}

			return dotProd;
		}

		/// <summary>
		/// Computes the dot product of column vector (ColumnVector) with column vector (ColumnVector).
		/// </summary>
		/// <param name="a">Column vector.</param>
		/// <param name="b">Column vector.</param>
		/// <returns>A scalar value, result of the dot product operation.</returns>
		public static double DotProduct(ColumnVector a, ColumnVector b)
		{
			if (a.Count != b.Count)
			{
				throw new InvalidOperationException("ColumnVectors must have same length.");
			}

			double dotProd = 0.0;
			for (int i = 0; i < a.Count; ++i)
			{
				dotProd += a[i] * b[i];
			}

			return dotProd;
		}

		/// <summary>
		/// Computes the dot product of row vector (RowVector) with row vector (RowVector).
		/// </summary>
		/// <param name="a">Row vector.</param>
		/// <param name="b">Row vector.</param>
		/// <returns>A scalar value, result of the dot product operation.</returns>
		public static double DotProduct(RowVector a, RowVector b)
		{
			if (a.Count != b.Count)
			{
				throw new InvalidOperationException("RowVectors must have same count.");
			}

			double dotProd = 0.0;
			// Columns serves as the length here; for a row vector it equals Count.
			for (int i = 0; i < a.Columns; ++i)
			{
				dotProd += a[i] * b[i];
			}

			return dotProd;
		}

		/// <summary>
		/// Converts the matrix data to a data format usefull for BLAS/Lapack dll calls (MKL).
		/// </summary>
		/// <param name="a">A matrix.</param>
		/// <returns>Array of doubles.</returns>
		public static double[] ToColumnMajorFormat(IMatrix a)
		{
			// Column-major format:
			//
			// AA[i + j*numRows];
			double[] aArray = new double[a.Rows * a.Columns];
			for (int j = 0; j < a.Columns; j++)
			{
				// Example for a 2x3 matrix: element (1, 2) goes to 1 + 2 * 2 = 5.
				int index = j * a.Rows;
				for (int i = 0; i < a.Rows; i++)
				{
					aArray[i + index] = a[i, j];
				}
			}

			return aArray;
		}

		/// <summary>
		/// Converts the matrix data to a data format useful for BLAS/Lapack dll calls (MKL).
		/// </summary>
		/// <param name="a">A matrix.</param>
		/// <returns>Array of doubles.</returns>
		public static double[] ToRowMajorFormat(IMatrix a)
		{
			double[] aArray = new double[a.Rows * a.Columns];

			// Row-major format:
			// AA[j + i*numCols];
			for (int i = 0; i < a.Rows; i++)
			{
				// Example for a 2x3 matrix: element (1, 2) goes to 2 + 1 * 3 = 5.
				int index = i * a.Columns;
				for (int j = 0; j < a.Columns; j++)
				{
					aArray[j + index] = a[i, j];
				}
			}

			return aArray;
		}
	}
}
