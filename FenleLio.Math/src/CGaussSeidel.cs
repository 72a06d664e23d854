using System;

namespace FenleLio.Math
{
	/// <summary>
	/// This is an iterative non-direct solution to a system of linear equations.
	/// </summary>
	public static class CGaussSeidel
	{
		/// <summary>
		/// Takes reference diagonal from each row and then maintains full copy until a result is found.
		/// </summary>
		public static CMatrix GaussSeidelSolve(CMatrix A, CMatrix b, CMatrix x0, int maxSteps, double tolerance)
		{
			if (!A.IsSquare())
			{
				throw new ArgumentException("Matrix A must be square.");
			}

			if (A.Rows != b.Rows || A.Rows != x0.Rows)
			{
				throw new ArgumentException("Input matrix and vectors must have same number of rows.");
			}

			if (b.Columns != 1 || x0.Columns != 1)
			{
				throw new ArgumentException("Matrices x and b must be column vectors for this iterative implementation.");
			}

			int n = x0.Rows;

			var xStar = new CMatrix(x0);
			var xTest = new CMatrix(n, 1);

			var canonX0 = new ComplexVector(n);
			var canonTest = new ComplexVector(n);

			ComplexVal sum = ComplexVal.Zero;
			ComplexVal temp = ComplexVal.Zero;

			// Starts at 1, so at most maxSteps - 1 sweeps run; maxSteps of 1 or less returns a
			// copy of x0.
			for (int iter = 1; iter < maxSteps; iter++)
			{
				// perform Gauss-Seidel iteration
				for (int i = 0; i < n; i++)
				{
					sum = ComplexVal.Zero;

					for (int j = 0; j < i; j++)
					{
						// Entries j < i already hold this sweep's new values, which is what makes
						// this Gauss-Seidel rather than Jacobi.
						temp = A[i, j] * xStar[j, 0];
						sum += temp;
					}

					for (int j = i + 1; j < n; j++)
					{
						sum += A[i, j] * xStar[j, 0];
					}

					// the B_i term
					temp = b[i, 0] - sum;

					// Divide by the diagonal terms
					temp /= A[i, i];

					// store this point for next iteration
					xStar[i, 0] = temp;
				}

				// apply the matrix canonical norm
				// if two subsequent vectors are within the norm, then we are done
				// otherwise copy the xStar to the xTest and iterate again
				canonX0.SetCanonical(xStar.Column(0));
				// xTest starts as zero, so the first sweep's check compares against the zero
				// vector, not against x0.
				canonTest.SetCanonical(xTest.Column(0));
				
				if (canonX0.EuclideanDistance(canonTest) < tolerance)
				{
					break;
				}

				// A copy, so updates to xStar in the next sweep leave the previous iterate intact.
				xTest = new CMatrix(xStar);

			}

			return xStar;
		}

		public static CMatrix SORSolve(CMatrix A, CMatrix b, CMatrix x0, int maxSteps, double tolerance, double relaxationFactor)
		{
			if (!A.IsSquare())
			{
				throw new ArgumentException("Matrix A must be square.");
			}

			if (A.Rows != b.Rows || A.Rows != x0.Rows)
			{
				throw new ArgumentException("Input matrix and vectors must have same number of rows.");
			}

			if (b.Columns != 1 || x0.Columns != 1)
			{
				throw new ArgumentException("Matrices x and b must be column vectors for this iterative implementation.");
			}

			int n = x0.Rows;

			var xStar = new CMatrix(x0);
			var xTest = new CMatrix(n, 1);

			var canonX0 = new ComplexVector(n);
			var canonTest = new ComplexVector(n);

			ComplexVal sum = ComplexVal.Zero;

			for (int iter = 1; iter < maxSteps; iter++)
			{
				// perform Gauss-Seidel iteration
				for (int i = 0; i < n; i++)
				{
					sum = ComplexVal.Zero;

					for (int j = 0; j < i; j++)
					{
						sum -= A[i, j] * xStar[j, 0];
					}

					for (int j = i + 1; j < n; j++)
					{
						sum -= A[i, j] * xStar[j, 0];
					}

					// the B_i term and unused diagonals iterms
					sum += b[i, 0];
					// Subtracting the diagonal term makes sum the residual correction, so xStar is
					// updated by relaxationFactor times that correction.
					sum -= A[i, i] * xStar[i, 0];

					// a relaxtion factor of one gives the same results as the Gauss Seidel
					sum *= relaxationFactor;

					// A zero diagonal entry is not checked here and is divided by as given.
					sum /= A[i, i];
					xStar[i, 0] += sum;
				}

				// apply the matrix canonical norm
				// if two subsequent vectors are within the norm, then we are done
				// otherwise copy the xStar to the xTest and iterate again
				canonX0.SetCanonical(xStar.Column(0));
				canonTest.SetCanonical(xTest.Column(0));

				if (canonX0.EuclideanDistance(canonTest) < tolerance)
				{
					break;
				}

				xTest = new CMatrix(xStar);

			}

			return xStar;
		}
	}

}
