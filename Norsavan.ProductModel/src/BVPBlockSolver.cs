/*
 * Builds and solves a dense influence system for a set of boundaries, each carrying control points
 * and source points, and then evaluates the potential and its gradient components at the control
 * points. The constructor numbers every control point and source point globally and fills the
 * global matrix _G and four block matrices of potential and x, y, z gradient influences. For the
 * two LU solver types it also factors _G once. Solve gathers the boundary values, solves for the
 * source strengths, writes them back onto the source points, and multiplies each requested block
 * row by those strengths. The numbering in Solve assumes the boundary list and its point arrays
 * are unchanged since construction.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.HPC;
using Parallel = FenleLio.HPC.Parallel;

namespace Norsavan.ProductModel
{
	#region Block Matrix Solver

	/// <summary cref="BVPBlockSolver" />
	/// <summary>
	/// This is a solver that computes the solution of an exterior boundary value problem.
	/// </summary>
	public class BVPBlockSolver
	{
		/// <summary>
		/// Creates a block solver for solving BVP
		/// </summary>
		/// <param name="boundaries">List of boundary objects representing the control functions and sources</param>
		public BVPBlockSolver(IList<IBVPBoundary> boundaries, MatrixSolverType solverType = MatrixSolverType.LUMKL)
		{
			// Forces a full garbage collection before the dense matrices below are allocated,
			// since their size grows with the square of the point count.
			GC.Collect();
			_boundaries = boundaries;
			_solverType = solverType;
			_GLU        = null;

			// Assemble the global matrix
			int nPts = 0;
			// Control points get consecutive global row indices in list order, so boundaries with
			// 3 and 2 controls get rows 0–2 and then 3–4. Solve rebuilds the right-hand side in
			// this same order.
			foreach (IBVPBoundary boundary in boundaries)
			{
				foreach (IBVPControlPoint controlPoint in boundary.Controls)
				{
					controlPoint.GlobalI = nPts;
					nPts++;
				}
			}

			// Source points get global column indices the same way, so the source list order also
			// fixes the order of the solved strengths.
			int nSrc = 0;
			foreach (IBVPBoundary boundary in boundaries)
			{
				foreach (IBVPSourcePoint pt in boundary.Sources)
				{
					pt.GlobalJ = nSrc;
					nSrc++;
				}
			}

			// The global system must be square, with one unknown source strength per control
			// equation.
			if (nPts != nSrc)
			{
				throw new ArgumentException("Inconsistent number of control and source points in boundaries");
			}

			_nBlocks = boundaries.Count;
			_nTotal  = nPts;

			// Preallocate some matrices before factoring
			_G      = new LightMatrix(_nTotal, _nTotal);
			// Each block matrix is nBlocks by nBlocks; cell [i, j] holds the influences of
			// boundary j's sources on boundary i's controls, in local indices.
			_blockGD = new BlockMatrix(_nBlocks, _nBlocks);
			_blockGX = new BlockMatrix(_nBlocks, _nBlocks);
			_blockGY = new BlockMatrix(_nBlocks, _nBlocks);
			_blockGZ = new BlockMatrix(_nBlocks, _nBlocks);
			
			// Compute the two integral equations
			for (int i = 0; i < _nBlocks; i++)
			{
				IBVPBoundary cBoundary = (IBVPBoundary)boundaries[i];
				for (int j = 0; j < _nBlocks; j++)
				{
					IBVPBoundary sBoundary                 = (IBVPBoundary)boundaries[j];
					// Maps the control boundary's local coordinates into the source boundary's
					// local frame as its ToWorld times the inverse of the source's. The inverse
					// maps results back, so influences are evaluated in the source frame and
					// expressed in the control frame.
					IAxis2Placement controlToSource = new Axis2Placement(cBoundary.ToWorld.Value*sBoundary.ToWorld.Inverse.Value);
					IAxis2Placement sourceToControl = controlToSource.Inverse;
					var      subGD                  = new LightMatrix(cBoundary.Controls.Length, sBoundary.Sources.Length);
					var      subGX                  = new LightMatrix(cBoundary.Controls.Length, sBoundary.Sources.Length);
					var      subGY                  = new LightMatrix(cBoundary.Controls.Length, sBoundary.Sources.Length);
					var      subGZ                  = new LightMatrix(cBoundary.Controls.Length, sBoundary.Sources.Length);

					// Rows are filled in parallel, and each iteration writes only its own row
					// iLocal of the sub-blocks and its own row GlobalI of _G, so iterations never
					// touch the same cells.
					Parallel.For(0, cBoundary.Controls.Length, delegate (int iLocal)
					{
						IBVPControlPoint cPt       = cBoundary.Controls[iLocal];
						for (int jLocal = 0; jLocal < sBoundary.Sources.Length; jLocal++)
						{
							IBVPSourcePoint sPt        = sBoundary.Sources[jLocal];
							Point3DVal      scp        = controlToSource.TransformPoint(cPt.Point);
							// Index 0 of the influence goes into the potential block, and indices
							// 1–3 form a vector that is rotated from the source frame into the
							// control frame.
							double[]        influences = sPt.GetInfluence(scp);
							double          ga0ij      = influences[0];
							Vector3DVal     dghdxi     = sourceToControl.TransformVector(new Vector3DVal(influences[1], influences[2], influences[3]));
							subGD[iLocal, jLocal] = ga0ij;
							subGX[iLocal, jLocal] = dghdxi.X;
							subGY[iLocal, jLocal] = dghdxi.Y;
							subGZ[iLocal, jLocal] = dghdxi.Z;
							// The row of _G depends on the control boundary's condition type: the
							// potential influence for Dirichlet, or the gradient dotted with the
							// control normal for Neumann. Any other type leaves that row unset.
							if (cBoundary.BCType == BoundaryConditionType.Dirichlet)
							{
								_G[cPt.GlobalI, sPt.GlobalJ] = ga0ij;
							}
							else if (cBoundary.BCType == BoundaryConditionType.Neumann)
							{
								_G[cPt.GlobalI, sPt.GlobalJ] = Vector3DVal.DotProduct(dghdxi, cPt.Normal);
							}
						}
					});

					_blockGD[i, j] = subGD;
					// The x and y gradient blocks are stored only when the control boundary
					// requests them, and Solve reads them only for such boundaries. The potential
					// and z blocks are always stored.
					if (cBoundary.BVPReturns.PhiX)
					{
						_blockGX[i, j] = subGX;
					}
					if (cBoundary.BVPReturns.PhiY)
					{
						_blockGY[i, j] = subGY;
					}
					_blockGZ[i, j] = subGZ;
				}
			}
			// The LU types factor _G here once, so Solve only performs the substitution; the
			// iterative types defer all work to Solve, and unknown types throw.
			switch (_solverType)
			{
				case MatrixSolverType.LU:
					_GLU = new LuDecomposition2(_G.Data, true);
					_GLU.Decompose();
					break;
				case MatrixSolverType.LUMKL:
					_GLU = new LuDecompositionMKL(_G.Data);
					_GLU.Decompose();
					break;
				case MatrixSolverType.GaussSeidel:
				case MatrixSolverType.SuccessiveOverRelaxation:
				case MatrixSolverType.ConjugateGradient:
					break;
				default:
					throw new InvalidOperationException("Matrix Solver Type not found");
			}
		}
		/// <summary>
		/// Solve the BVP block system
		/// </summary>
		public void Solve()
		{
			// The right-hand side holds the prescribed boundary values, gathered in the same
			// boundary and point order that assigned GlobalI.
			double[] control = new double[_nTotal];
			int      idx   = 0;
			foreach (IBVPBoundary boundary in _boundaries)
			{
				foreach (IBVPControlPoint cPt in boundary.Controls)
				{
					control[idx] = cPt.PhiBC;
					idx++;
				}
			}

			double[] vals    = new double[_nTotal];
			if (_solverType == MatrixSolverType.LU || _solverType == MatrixSolverType.LUMKL)
			{
				vals = _GLU.Solve(control);
			}
			else
			{
				// The iterative paths wrap _G's data in a Matrix and seed b from the current
				// source strengths at their GlobalJ positions.
				var  a = new Matrix(_G.Data);
				var  b = new Matrix(_nTotal, 1);
				foreach (IBVPSourcePoints ptSet in _boundaries)
				{
					foreach (var pt in ptSet.Sources)
					{
						b[pt.GlobalJ, 0] = pt.SourceStrength;
					}
				}

				// Limits are fixed: 30 iterations at tolerance 0.0001 for Gauss-Seidel and SOR
				// (SOR with factor 0.5), and 50 iterations at 0.01 for conjugate gradient.
				if (_solverType == MatrixSolverType.GaussSeidel)
				{
					vals = GaussSeidel.GaussSeidelSolve(a, new ColumnVector(control), b, 30, 0.0001).ExtractColumn(0);
				}
				else if (_solverType == MatrixSolverType.SuccessiveOverRelaxation)
				{
					vals = GaussSeidel.SuccessiveOverRelaxation(a, new ColumnVector(control), b, 30, 0.0001, 0.5).ExtractColumn(0);
				}
				else if (_solverType == MatrixSolverType.ConjugateGradient)
				{
					vals = GaussSeidel.ConjugateGradient(a, new ColumnVector(control), b, 50, 0.01).ExtractColumn(0);
				}
			}

			// Writes the solved strengths back onto each source point in list order, which matches
			// GlobalJ, and keeps a per-boundary array of them for the block products below.
			var sigmas = new double[_nBlocks][];
			{
				int idx2 = 0;
				for (int iBlock = 0; iBlock < _nBlocks; iBlock++)
				{
					var boundary = (IBVPSourcePoints)_boundaries[iBlock];
					for (int iLocal = 0; iLocal < boundary.Sources.Length; iLocal++)
					{
						boundary.Sources[iLocal].SourceStrength = vals[idx2];
						idx2++;
					}

					sigmas[iBlock] = boundary.Sources.Select(x => x.SourceStrength).ToArray();
				}
			}

			// Compute the field variables
			for (int iBlock = 0; iBlock < _nBlocks; iBlock++)
			{
				IBVPBoundary boundary = (IBVPBoundary)_boundaries[iBlock];
				int       nLocal   = boundary.Controls.Length;
				double[]  x;

				// Each requested quantity is one block-row product of the matching influence block
				// with all source strengths. Quantities that are not requested keep their earlier
				// values on the control points.
				if (boundary.BVPReturns.Phi)
				{
					x = ParallelBlockMatrixMultiply(iBlock, _blockGD, sigmas);
					for (int iLocal = 0; iLocal < nLocal; iLocal++)
					{
						boundary.Controls[iLocal].Phi = x[iLocal];
					}
				}
				if (boundary.BVPReturns.PhiX)
				{
					x = ParallelBlockMatrixMultiply(iBlock, _blockGX, sigmas);
					for (int iLocal = 0; iLocal < nLocal; iLocal++)
					{
						boundary.Controls[iLocal].PhiX = x[iLocal];
					}
				}
				if (boundary.BVPReturns.PhiY)
				{
					x = ParallelBlockMatrixMultiply(iBlock, _blockGY, sigmas);
					for (int iLocal = 0; iLocal < nLocal; iLocal++)
					{
						boundary.Controls[iLocal].PhiY = x[iLocal];
					}
				}
				if (boundary.BVPReturns.PhiZ)
				{
					x = ParallelBlockMatrixMultiply(iBlock, _blockGZ, sigmas);
					for (int iLocal = 0; iLocal < nLocal; iLocal++)
					{
						boundary.Controls[iLocal].PhiZ = x[iLocal];
					}
				}
			}
		}


		#region Private Members

		/// <summary>
		/// _nBlocks is the boundary count; _nTotal is the total control point count, which equals
		/// the source point count.
		/// </summary>
		private int _nBlocks;
		private int _nTotal;

		private IList<IBVPBoundary> _boundaries;

		/// <summary>
		/// Influence blocks per boundary pair for the potential and the x, y, z gradients, kept
		/// after construction for the field evaluation in Solve.
		/// </summary>
		private BlockMatrix  _blockGD;
		private BlockMatrix  _blockGX;
		private BlockMatrix  _blockGY;
		private BlockMatrix  _blockGZ;
		/// <summary>
		/// _G is the assembled square system; _GLU holds its factorization for the LU solver types
		/// and stays null otherwise.
		/// </summary>
		private LightMatrix      _G;
		private IDirectMatrixSolver _GLU;
		private MatrixSolverType _solverType;

		/// <summary>
		/// For each control point of boundary iBlock, sums over every source block j its row of
		/// g[iBlock, j] dotted with sigmas[j]. Every block in row iBlock of g must be filled, and
		/// sigmas[j] must have as many entries as block j has sources.
		/// </summary>
		private double[] ParallelBlockMatrixMultiply(int iBlock, BlockMatrix g, double[][] sigmas)
		{
			var      cBoundary = _boundaries[iBlock];
			double[] vals     = new double[cBoundary.Controls.Length];
			Parallel.For(0, cBoundary.Controls.Length, delegate (int iLocal)
				{
					var phi = 0.0;
					for (int jBlock = 0; jBlock < _nBlocks; jBlock++)
					{
						phi += MatrixUtility.DotProduct(g[iBlock, jBlock].Row(iLocal), sigmas[jBlock]);
					}

					vals[iLocal] = phi;
				});
			return vals;
		}

		#endregion
		
		
		#region Public Properties

		/// <summary>
		/// Returns the list passed to the constructor; its points carry the solution after Solve.
		/// </summary>
		public IList<IBVPBoundary> Boundaries => _boundaries;

		#endregion
	}

	#endregion
}
