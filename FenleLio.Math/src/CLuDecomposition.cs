/*
 * Factors a square complex matrix into lower and upper factors with partial pivoting, then solves
 * linear systems from that factorization. Decompose must run first. It keeps the combined factors
 * in one matrix and the row permutation in another, and Solve, Lower, Upper and Pivot all read
 * that shared state.
 */
using System;

namespace FenleLio.Math
{
	public class CLuDecomposition
	{
		private CMatrix _decomposed;

		private CMatrix _pivots;

		public CLuDecomposition ()
		{

		}

		public bool Decompose (CMatrix a)
		{
			if (!a.IsSquare ()) {
				throw new InvalidOperationException ("Cannot perform LU-decomposition of non-square matrix.");
			}

			_decomposed = new CMatrix (a);
			_pivots = CMatrix.Identity (a.Rows);
            
			int n = _decomposed.Columns;
			// Each column is first updated with the multipliers already stored below the diagonal
			// in earlier columns. It is then pivoted, then scaled to give its own multipliers.
			for (int c = 0; c < n; ++c) {
				for (int r = 0; r < c; ++r) {
					for (int rr = r + 1; rr < n; ++rr) {
						_decomposed [rr, c] -= _decomposed [rr, r] * _decomposed [r, c];
					}
				}
				if (c < n) {
					int pivot = c;
					// Picks the row at or below c with the largest magnitude in column c. Swapping
					// whole rows also moves the stored multipliers, so the factors stay consistent
					// with the permuted input.
					for (int r = c; r < n; ++r) {
						double v1 = ComplexVal.Abs (_decomposed [r, c]);
						double v2 = ComplexVal.Abs (_decomposed [pivot, c]);
						if (v1 > v2) {
							pivot = r;
						}
					}
					if (pivot >= c) {
						_pivots.SwapRows (c, pivot);
						_decomposed.SwapRows (c, pivot);
					}
					if (_decomposed [c, c] == 0.0) {
						return false;
					}
				} 

				for (int r = c + 1; r < n; ++r) {
					_decomposed [r, c] /= _decomposed [c, c];
				}
			}
			return true;
		}

		public CMatrix Solve (CMatrix b)
		{
			if (b == null) {
				throw new ArgumentNullException ("CMatrix b is null.");
			}

			if (_decomposed == null) {
				throw new InvalidOperationException (
					"CLu.Decompose must be successfully executed prior to calling Solve.");
			}
            
			if (!_decomposed.IsSquare ()) {
				throw new InvalidOperationException ("Cannot solve non-square systems of equations.");
			}

			// Applies the permutation to b, then solves with the unit lower factor and then the
			// upper factor, each overwriting x in place.
			CMatrix x = _pivots * b;
			Lower.ForwardSubstitution (x);
			Upper.BackwardSubstitution (x);

			return x;
		}

		public CMatrix Lower {
			get {
				CMatrix u = new CMatrix (_decomposed);

				for (int r = 0; r < u.Columns; ++r) {
					for (int c = r; c < u.Columns; ++c) {
						if (r == c) {
							u [r, c] = new ComplexVal (1.0, 0.0);
						} else {
							u [r, c] = new ComplexVal (0.0, 0.0);
						}
					}
				}
				return u;
			}
		}

		public CMatrix Upper {
			get {
				CMatrix u = new CMatrix (_decomposed);

				for (int c = 0; c < u.Columns; ++c) {
					for (int r = 0; r < c; ++r) {
						u [c, r] = ComplexVal.Zero;
					}
				}

				return u;
			}
		}

		public CMatrix Pivot {
			get {
				return new CMatrix (_pivots);
			}
		}
	}
}
