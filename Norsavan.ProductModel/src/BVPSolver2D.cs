using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Assembles one dense influence matrix over every boundary's control and source points,
	/// factors it once, and reuses that factor for each right-hand side solved afterwards.
	/// </summary>
	public class BVPSolver2D
	{
		private int _n;
		private double _logD;
		private MatrixSolverType _solverType;
		private IList<IBVPBoundary2D> _boundaries;
		private double[][] _Gmixed;
		private double[][] _GD, _GY, _GZ;
		private IDirectMatrixSolver _GLU;

		public BVPSolver2D(IList<IBVPBoundary2D> boundaries, MatrixSolverType solverType = MatrixSolverType.Managed)
		{
			_solverType = solverType;
			_GLU = null;

			/* First analyze the boundaries to determine the scaling parameter. */
			Extent1d ext = new Extent1d();
			// Control points get global row indices and sources get global column indices in
			// boundary order, so the matrix is square only if both counts agree.
			int n = 0;
			foreach (var b in boundaries)
				foreach (var c in b.Controls)
				{
					ext.IncludeValue(c.Y);
					c.GlobalI = n++;
				}
			int m = 0;
			foreach (var b in boundaries)
				foreach (var s in b.Sources)
					s.GlobalJ = m++;
			if (n != m)
				throw new ArgumentException("Inconsistent number of control and source points in boundaries");
			_n = n;

			// The log of the control-point Y span is subtracted from every influence below, which
			// rescales the log kernel by that span; a span of zero gives negative infinity here
			// and poisons the matrix.
			_logD = Math.Log(ext.Max - ext.Min);
			_boundaries = boundaries;
			_Gmixed = new double[_n][];
			_GD = new double[_n][];
			_GY = new double[_n][];
			_GZ = new double[_n][];
			/* Allocate the space for all of the rows */
			for (int i = 0; i < _n; i++)
			{
				_Gmixed[i] = new double[_n];
				_GD[i] = new double[_n];
				_GY[i] = new double[_n];
				_GZ[i] = new double[_n];
			}
			/* Loop through the control points. */
			foreach (var b1 in boundaries)
				foreach (var b2 in boundaries)
					foreach (var c in b1.Controls)
					{
						int i = c.GlobalI;
						double[] rM = _Gmixed[i];
						double[] rD = _GD[i];
						double[] rY = _GY[i];
						double[] rZ = _GZ[i];
						foreach (var s in b2.Sources)
						{
							int j = s.GlobalJ;
							/* The influence. */
							double gij, gyij, gzij;
							s.Influence(c.Y, c.Z, out gij, out gyij, out gzij);
							// The shift applies to the value only; the Y and Z derivatives are
							// unaffected by a constant offset.
							gij -= _logD;
							/* Save these components since they represent the same BVP
							 * with different b.c. */
							rD[j] = gij;
							rY[j] = gyij;
							rZ[j] = gzij;
							/* Assemble the full matrix now. */
							if (b1.BCType == BoundaryConditionType.Dirichlet)
								rM[j] = gij;
							else if (b1.BCType == BoundaryConditionType.Neumann)
								rM[j] = gyij * c.NormalY + gzij * c.NormalZ;

						}
					}

			/* Prepare the decomposition of the matrix for the problem. */
			switch (_solverType)
			{
				case MatrixSolverType.Managed:
					// Only the Managed and MKL cases create a factor; the other listed types reuse
					// the managed factor.
					_GLU = new LuDecomposition2(_Gmixed);
					_GLU.Decompose();
					break;
				case MatrixSolverType.MKL:
					_GLU = new LuDecompositionMKL(_Gmixed);
					_GLU.Decompose();
					break;
				case MatrixSolverType.Native:
				case MatrixSolverType.CUDA:
				case MatrixSolverType.GPU:
					goto case MatrixSolverType.Managed;
				default:
					throw new InvalidOperationException("Matrix Solver Type not found");
			}
		}

		/// <summary>
		/// Solve the 2D BVP problem for the given boundaries using the LU-decomposed influence matrix
		/// and one right-hand vector for each potential. It will solve each one, and distribute the
		/// results to each <see cref="IBVPBoundary2D"/>.
		/// The <see cref="IBVPBoundary2D.Potentials"/> collection will be updated with the proper
		/// <see cref="IPotential.Phi"/> and derivative values associated with the boundary condition.
		/// </summary>
		public void SolvePhi()
		{
			//--------------------- Prepare RHS vector -----------------------//
			double[] rhs = new double[_n];
			/* We should have the same number and type of potentials in all boundaries. */  

			foreach (var type in _boundaries[0].Potentials.Keys)
			{
				//------------------------ Dirichlet b.c. --------------------------//
				foreach (var b in _boundaries)
				{
					// Every control row gets PhiBC, which is a Dirichlet value or a normal flux
					// depending on how that row was assembled.
					var sol = b.Potentials[type];
					for (int j = 0; j < b.Controls.Length; j++)
						rhs[b.Controls[j].GlobalI] = sol[j].PhiBC;
				}
				var x = _GLU.Solve(rhs);
				foreach (var b in _boundaries)
				{
					var sol = b.Potentials[type];
					// On Dirichlet boundaries Phi is already known, so only the vertical
					// derivative is recovered.
					if (b.BCType == BoundaryConditionType.Dirichlet)
					{
						for (int j = 0; j < b.Controls.Length; j++)
						{
							int i = b.Controls[j].GlobalI;
							sol[j].PhiZ = MatrixUtility.DotProduct(_GZ[i], x);
						}
					}
					else if (b.BCType == BoundaryConditionType.Neumann)
					{
						for (int j = 0; j < b.Controls.Length; j++)
						{
							int i = b.Controls[j].GlobalI;
							sol[j].Phi = MatrixUtility.DotProduct(_GD[i], x);
							sol[j].PhiY = MatrixUtility.DotProduct(_GY[i], x);
							sol[j].PhiZ = MatrixUtility.DotProduct(_GZ[i], x);
						}
					}
					else
						throw new InvalidOperationException("Unknown BoundaryConditionType.");
				}
			}
		}

		/// <summary>
		/// Solve the 2D BVP problem for the six impulsive potentials using the LU-decomposed influence
		/// matrix. The <see cref="IBVPBoundary2D.ImpulsivePotentials"/> of every boundary that is not
		/// a Dirichlet boundary will be updated with the results.
		/// </summary>
		public void SolvePhiImpulsive()
		{
			//--------------------- Prepare RHS vector -----------------------//
			double[] rhs = new double[_n];
			/* We have 6 potentials, corresponding to an impulse of 1 along each axis for all of the bodies. */
			for (int type = 0; type < 6; type++)
			{
				//------------------------ Dirichlet b.c. --------------------------//
				foreach (var b in _boundaries)
				{
					if (b.BCType == BoundaryConditionType.Dirichlet)
					{
						// Dirichlet rows have zero impulsive condition, and the free surface
						// getter throws, so it must not be read.
						for (int j = 0; j < b.Controls.Length; j++)
							rhs[b.Controls[j].GlobalI] = 0d;
					}
					else
					{
						for (int j = 0; j < b.Controls.Length; j++)
							rhs[b.Controls[j].GlobalI] = b.ImpulsivePotentials[j][type];
					}
				}
				var x = _GLU.Solve(rhs);
				foreach (var b in _boundaries)
				{
					if (b.BCType != BoundaryConditionType.Dirichlet)
					{
						for (int j = 0; j < b.Controls.Length; j++)
						{
							int i = b.Controls[j].GlobalI;
							// Results overwrite the same array that supplied the right-hand side.
							b.ImpulsivePotentials[j][type] = MatrixUtility.DotProduct(_GD[i], x);
						}
					}
				}
			}
		}

		/// <summary>
		/// Solve the 2D BVP problem for the time derivative of the potentials using the LU-decomposed
		/// influence matrix and one right-hand vector for each potential. The
		/// <see cref="IBVPBoundary2D.Potentials"/> of the Neumann boundaries will be updated with the
		/// proper <see cref="IPotential.PhiT"/> values.
		/// </summary>
		public void SolvePhiT()
		{
			//--------------------- Prepare RHS vector -----------------------//
			double[] rhs = new double[_n];
			/* We should have the same number and type of potentials in all boundaries. */
			foreach (var type in _boundaries[0].Potentials.Keys)
			{
				//--------------------- Dirichlet b.c. -----------------------//
				foreach (var b in _boundaries)
				{
					var sol = b.Potentials[type];
					for (int j = 0; j < b.Controls.Length; j++)
						rhs[b.Controls[j].GlobalI] = sol[j].PhiTBC;
				}
				var x = _GLU.Solve(rhs);
				foreach (var b in _boundaries)
				{
					var sol = b.Potentials[type];
					// Only Neumann boundaries receive PhiT; on Dirichlet boundaries it is the
					// prescribed condition.
					if (b.BCType == BoundaryConditionType.Neumann)
					{
						for (int j = 0; j < b.Controls.Length; j++)
						{
							int i = b.Controls[j].GlobalI;
							sol[j].PhiT = MatrixUtility.DotProduct(_GD[i], x);
						}
					}
				}
			}
		}

		/// <summary>
		/// Renumbers five boundaries into a fixed order, waterline first and reversed, then port
		/// boundaries forward. Each boundary needs at least eleven controls, and exactly one of
		/// each role, or the lookups below fail.
		/// </summary>
		private void ApplyOldIndexMapping(IList<IBVPBoundary2D> boundaries)
		{
			IBVPBoundary2D starboardKeel = null;
			IBVPBoundary2D starboardSide = null;
			IBVPBoundary2D portKeel = null;
			IBVPBoundary2D portSide = null;
			IBVPBoundary2D waterLine = null;
			int last;
			foreach (var b in boundaries)
			{
				if (b.BCType == BoundaryConditionType.Neumann)
					starboardKeel = b;
				else if (b.Controls[10].Y > 0.0)
				{
					if (b.Controls[10].Mu == 0)
						starboardSide = b;
					else
						waterLine = b;
				}
				else if (b.Controls[10].Y < 0.0)
				{
					if (b.Controls[10].Mu == 0)
						portKeel = b;
					else
						portSide = b;
				}
				else
					throw new InvalidOperationException("Cannot determine old indexing");
			}
			last = 0;
			for (int i = 0; i < waterLine.Controls.Length; i++)
				waterLine.Controls[waterLine.Controls.Length - 1 - i].GlobalI = last++;
			for (int i = 0; i < starboardSide.Controls.Length; i++)
				starboardSide.Controls[starboardSide.Controls.Length - 1 - i].GlobalI = last++;
			for (int i = 0; i < starboardKeel.Controls.Length; i++)
				starboardKeel.Controls[starboardKeel.Controls.Length - 1 - i].GlobalI = last++;
			for (int i = 0; i < portKeel.Controls.Length; i++)
				portKeel.Controls[i].GlobalI = last++;
			for (int i = 0; i < portSide.Controls.Length; i++)
				portSide.Controls[i].GlobalI = last++;

			// Sources reuse their control's index, which assumes equal control and source counts
			// per boundary.
			foreach (var b in boundaries)
				for (int i = 0; i < b.Controls.Length; i++)
					b.Sources[i].GlobalJ = b.Controls[i].GlobalI;
		}
	}
}
