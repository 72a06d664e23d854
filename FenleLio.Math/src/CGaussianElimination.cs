using System;
using FenleLio.Math;

namespace FenleLio.Math
{
	/// <summary>
	/// Gaussian Elimnation solution of linear equations.
	/// </summary>
	public static class CGaussianElimination
	{
		/// <summary>
		/// Solves Ax = b using Gaussian Elimination.  x and b must be of dimension m x 1.
		/// </summary>
		public static CMatrix Solve(CMatrix A, CMatrix b)
		{
			if (!A.IsSquare())
			{
				throw new ArgumentException("Matrix must be square");
			}

			if (A.Rows != b.Rows)
			{
				throw new ArgumentException("A and b must have same number of rows");
			}

			// Only the original diagonal is checked; pivots that become zero during elimination
			// are not detected and there is no row swapping.
			if (A.DiagonalProduct() == ComplexVal.Zero)
			{
				throw new ArgumentException("Zero pivots exist");
			}

			if (b.Columns != 1)
			{
				throw new ArgumentException("CMatrix b must have one column this implementation, use LU instead.");
			}

			// Works on copies so the caller's A and b are left unchanged.
			var Acopy = new CMatrix(A);
			var bcopy = new CMatrix(b);

			for (int row = 1; row < Acopy.Rows; row++)
			{
				for (int col = 0; col < row; col++)
				{
					int pivotRow = col;

					// compute the constant to use for elimination
					ComplexVal c = Acopy[row, col];
					c *= -1;
					c /= Acopy[pivotRow, pivotRow];

					// Row_is_new  = Row_is_old + Row_pivot * c;
					// Where row is i row (i=1 is second row) and pivot row is j row
					// note that b_is_new  = b_is_old  + b_pivot * c;

					for (int elimCol = 0; elimCol < Acopy.Columns; elimCol++)
					{
						if (elimCol == col)
						{
							// Set exactly to zero rather than computed, avoiding a round-off
							// residue below the pivot.
							Acopy[row, elimCol] = ComplexVal.Zero;
						}
						else
						{
							Acopy[row, elimCol] += c * Acopy[pivotRow, elimCol];
						}
					}

					bcopy[row, 0] += c * bcopy[pivotRow, 0];

				} // for col loop
			}	// for row loop

			// Solves the now upper-triangular system in place in bcopy, which then holds x.
			Acopy.BackwardSubstitution(bcopy);

			return bcopy;
		}
	}
}
