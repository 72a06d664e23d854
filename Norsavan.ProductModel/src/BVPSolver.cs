/*
 * Builds and solves a dense linear system whose unknowns are source strengths, one per source
 * point, with one equation per control point. The constructor numbers every control and source
 * across all boundaries. It then fills influence matrices for every control and source pair using
 * frame transforms between boundaries. For the two LU solver types it also factorizes the system
 * matrix once. Solve builds the right side from each control's PhiBC, solves the system, writes
 * the strengths back to the sources and evaluates potential and gradient at every control. Solve
 * uses the GlobalI and GlobalJ numbers set by the constructor, so it must receive the same
 * boundaries.
 */
using System;
using System.Collections.Generic;
using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.HPC;
using Parallel = FenleLio.HPC.Parallel;

namespace Norsavan.ProductModel
{
    public class BVPSolver
    {

        #region privateMembers

        /// <summary>
        /// Number of equations and unknowns; the constructor throws when the control count and the
        /// source count differ.
        /// </summary>
        private Int32 _n;
        /// <summary>
        /// System matrix, with rows indexed by control GlobalI and columns by source GlobalJ;
        /// Dirichlet rows hold potential and Neumann rows hold normal derivative.
        /// </summary>
        private double[][] _G;
        /// <summary>
        /// Raw potential influence for each pair, filled whatever the boundary condition type is,
        /// so Solve can report Phi for every control.
        /// </summary>
        private double[][] _GD;
        /// <summary>
        /// _GX, _GY and _GZ hold the gradient components rotated into the control boundary's frame,
        /// and Solve turns them into PhiX, PhiY and PhiZ.
        /// </summary>
        private double[][] _GX;
        private double[][] _GY;
        private double[][] _GZ;

        /// <summary>
        /// Factorization of _G, created only for LuFactorSerial and LuFactorDirect; it stays null
        /// for the iterative types.
        /// </summary>
        private FenleLio.Math.IDirectMatrixSolver _GLU;

        private FenleLio.Math.MatrixSolverType _solverType;

        #endregion

        #region constructors

        public BVPSolver(IList<IBVPBoundary> boundaries, FenleLio.Math.MatrixSolverType solverType = FenleLio.Math.MatrixSolverType.LuFactorDirect)
        {
            GC.Collect();

            _solverType = solverType;

            _GLU = null;

            //number all potential control points and source points
            Int32 i = 0;
            // Controls are numbered 0 to n-1 in boundary order, and sources are then numbered the
            // same way. For example, boundaries with 3 and 2 controls give control numbers 0 to 4
            // and need 5 sources in total.
            foreach (IBVPBoundary boundary in boundaries)
            {
                foreach (IBVPControlPoint control in boundary.Controls)
                {
                    control.GlobalI = i++;
                }
            }
            Int32 j = 0;
            foreach (IBVPBoundary boundary in boundaries)
            {
                foreach (IBVPSourcePoint source in boundary.Sources)
                {
                    source.GlobalJ = j++;
                }
            }
            if (i != j)
            {
                throw new ArgumentException("Inconsistent number of control and source points in boundaries");
            }
            _n = i;

            //initialize memory
            _G = new double[_n][];
            _GD = new double[_n][];
            _GX = new double[_n][];
            _GY = new double[_n][];
            _GZ = new double[_n][];
            // Five n by n double arrays are allocated, which is 40·n² bytes; n = 10000 needs about
            // 4 GB.
            for (int iter = 0; iter < _n; iter++)
            {
                _G[iter] = new double[_n];
                _GD[iter] = new double[_n];
                _GX[iter] = new double[_n];
                _GY[iter] = new double[_n];
                _GZ[iter] = new double[_n];
            }


            foreach (IBVPBoundary cBoundary in boundaries)
            {
                foreach (IBVPBoundary sBoundary in boundaries)
                {
                    // Used to express each control point in the source boundary's frame before
                    // calling GetInfluence; its inverse rotates the returned gradient back into
                    // the control boundary's frame.
                    IAxis2Placement controlToSource = new Axis2Placement(cBoundary.ToWorld.Value * sBoundary.ToWorld.Inverse.Value);
                    IAxis2Placement sourceToControl = controlToSource.Inverse;

                    // Each iteration writes only the rows at its own control's GlobalI, and
                    // GlobalI values are distinct, so no two parallel iterations write the same
                    // row.
                    Parallel.ForEach(cBoundary.Controls, delegate(IBVPControlPoint control)
                    {

                        double[] g = _G[control.GlobalI];
                        double[] gd = _GD[control.GlobalI];
                        double[] gx = _GX[control.GlobalI];
                        double[] gy = _GY[control.GlobalI];
                        double[] gz = _GZ[control.GlobalI];

                        foreach (IBVPSourcePoint source in sBoundary.Sources)
                        {
                            //build aggregator. 
                            //aggregator influence components come back in SOURCE panel's frame
                            //aggregator velocity needs to be rotated to CONTROL panel's frame

                            Point3DVal fieldPoint = controlToSource.TransformPoint(control.Point);

                            // The influence array holds the potential at index 0 and the gradient
                            // at indices 1 to 3. DesingularizedSource throws when the point lies
                            // within half its offset length.
                            double[] influence = source.GetInfluence(fieldPoint);
                            double phi = influence[0];

                            Vector3DVal gradVector = sourceToControl.TransformVector(new Vector3DVal(influence[1], influence[2], influence[3]));

                            gd[source.GlobalJ] = phi;
                            gx[source.GlobalJ] = gradVector.X;
                            gy[source.GlobalJ] = gradVector.Y;
                            gz[source.GlobalJ] = gradVector.Z;

                            // Rows for any other boundary condition type keep zeros in _G, but the
                            // post-processing arrays above are still filled.
                            if (cBoundary.BCType == BoundaryConditionType.Dirichlet)
                            {
                                g[source.GlobalJ] = phi;
                            }
                            else if (cBoundary.BCType == BoundaryConditionType.Neumann)
                            {
                                g[source.GlobalJ] = Vector3DVal.DotProduct(gradVector, control.Normal);
                            }
                        }

                    });
                }
            }

            //determine solution method
            switch (_solverType)
            {
                // The LU types factorize here, so later Solve calls reuse the factorization; the
                // iterative types leave all their work to Solve.
                case FenleLio.Math.MatrixSolverType.LuFactorSerial:

                    _GLU = new FenleLio.Math.LuDecomposition2(_G, true);
                    _GLU.Decompose();
                    break;

                case FenleLio.Math.MatrixSolverType.LuFactorDirect:

                    _GLU = new FenleLio.Math.LuDecompositionMKL(_G);
                    _GLU.Decompose();
                    break;

                case FenleLio.Math.MatrixSolverType.CGNE:
                case FenleLio.Math.MatrixSolverType.GS:
                case FenleLio.Math.MatrixSolverType.SOR:
                    break;

                default:
                    throw new InvalidOperationException("Matrix Solver Type not found");

            }
        }

        #endregion

        #region publicMethods


        public void Solve(IList<IBVPBoundary> boundaries)
        {
            // Entry i of the right side is the PhiBC of control i, whatever the boundary condition
            // type.
            double[] rhs = new double[_n];
            //construct right side
            foreach (IBVPBoundary boundary in boundaries)
            {
                foreach (IBVPControlPoint control in boundary.Controls)
                {
                    rhs[control.GlobalI] = control.PhiBC;
                }
            }

            double[] source = new double[_n];
            if (_solverType == FenleLio.Math.MatrixSolverType.LuFactorSerial || _solverType == FenleLio.Math.MatrixSolverType.LuFactorDirect)
            {
                source = _GLU.Solve(rhs);
            }
            else
            {

                Matrix g = new Matrix(_G);

                // The current source strengths are packed into an n by 1 matrix and passed to the
                // iterative routines along with the matrix and the right side.
                Matrix f = new Matrix(_n, 1);
                foreach (IBVPBoundary boundary in boundaries)
                {
                    foreach (IBVPSourcePoint sprc in boundary.Sources)
                    {
                        f[sprc.GlobalJ, 0] = sprc.SourceStrength;
                    }
                }

                if (_solverType == FenleLio.Math.MatrixSolverType.GS)
                {
                    // The numeric arguments are constants: 30 and 1E-4 for GS and SOR, 0.5 added
                    // for SOR, and 50 and 0.01 for CGNE.
                    source = GaussSeidel.GaussSeidelSolve(g, new ColumnVector(rhs), f, 30, 1E-4).ExtractColumn(0);
                }
                else if (_solverType == FenleLio.Math.MatrixSolverType.SOR)
                {
                    source = GaussSeidel.SuccessiveOverRelaxation(g, new ColumnVector(rhs), f, 30, 1E-4, 0.5).ExtractColumn(0);
                }
                else if (_solverType == FenleLio.Math.MatrixSolverType.CGNE)
                {
                    source = GaussSeidel.ConjugateGradient(g, new ColumnVector(rhs), f, 50, 0.01).ExtractColumn(0);
                }
            }

            //re-assign solution 
            foreach (IBVPBoundary boundary in boundaries)
            {
                foreach (IBVPSourcePoint sourcePt in boundary.Sources)
                {
                    sourcePt.SourceStrength = source[sourcePt.GlobalJ];
                }
            }

            //compute return variables
            foreach (IBVPBoundary boundary in boundaries)
            {
                Parallel.ForEach(boundary.Controls, delegate(IBVPControlPoint control)
                {
                    Int32 i = control.GlobalI;
                    // Each value is a stored row dotted with the solution. For example, row [0.5,
                    // 0.25] with strengths [2, 4] gives 2. Phi uses _GD rather than _G, so it
                    // stays a potential even on Neumann boundaries.
                    control.Phi = MatrixUtility.DotProduct(_GD[i], source);
                    control.PhiX = MatrixUtility.DotProduct(_GX[i], source);
                    control.PhiY = MatrixUtility.DotProduct(_GY[i], source);
                    control.PhiZ = MatrixUtility.DotProduct(_GZ[i], source);
                });
            }
        }
        #endregion
    }
}
