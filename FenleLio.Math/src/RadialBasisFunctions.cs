/*
 * Interpolates scalar data from scattered source points onto target points with a chosen radial
 * basis. The constructor builds and factors the augmented source matrix once.
 * ComputeTargetInfluence then builds the matrix that maps weights to values, or to one coordinate
 * derivative, at the targets. Solve finds the weights for one set of source values and applies
 * that matrix, so calls must come in that order. Solve may be repeated with new data.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    public class RadialBasisFunctions
    {
        private IRadialBasisFunction                    _rbf;
        private int                                     _nSource;
        private int                                     _nDim;
        private IList<IList<double>>                    _sourcePoints;  // dim x Nsource
        private IDirectMatrixSolver                     _luH;           // (Nsource + 1) x (Nsource + 1)
        private IMatrix                                 _alpha;         // (Nsource + 1) x 1
        private IMatrix                                 _targetH;       // (Ntarget) x (Nsource + 1)

        public RadialBasisFunctions(
                                    IList<IList<double>>                sourcePoints,
                                    IRadialBasisFunction                rbf,
                                    MatrixSolverType                    solverType = MatrixSolverType.LUD
                                    )
        {
            // The outer index is the point and the inner index the coordinate, as the counts below
            // show; the list is held by reference.
            _sourcePoints = sourcePoints;   // dimensions x Nsource
            _rbf = rbf;
            _nSource = _sourcePoints.Count;
            // At least one source point is needed to read the dimension.
            _nDim = _sourcePoints[0].Count;

            // Set up the H matrix
            double[][] h = new double[_nSource + 1][];
            
            for (int i = 0; i < _nSource; i++)
            {
                h[i] = new double[_nSource + 1];
                for (int j = 0; j < _nSource; j++)
                {
                    // Mode 0 gives φ of the distance between source points j and i, so the block
                    // is symmetric, with φ(0) on the diagonal.
                    h[i][j] = _rbf.BasisFunction(sourcePoints[j], sourcePoints[i], 0);
                }
            }

            // A border of ones with a zero corner adds a constant term to the interpolant, and a
            // last equation forcing the weights to sum to zero.
            h[_nSource] = new double[_nSource + 1];
            for (int i = 0; i < _nSource; i++)
            {
                h[i][_nSource] = 1.0;
                h[_nSource][i] = 1.0;
            }
            h[_nSource][_nSource] = 0.0;

            switch (solverType)
            {
                case MatrixSolverType.LUD:  
                    _luH = new LuDecomposition2(h, true);
                    break;
                case MatrixSolverType.LUDmkl:  
                    _luH = new LuDecompositionMKL(h);
                    break;
                default:
                    throw new InvalidOperationException("Matrix Solver Type not found");
            }
        }

        public void ComputeTargetInfluence(IList<IList<double>> targetPoints = null, int interpolationOrder = 0) //dim x Ntarget
        {
            if (targetPoints == null)
            {
                // With no targets given, the results are produced at the source points themselves.
                targetPoints = _sourcePoints;
            }

            if (targetPoints[0].Count != _nDim)
            {
                throw new System.ArgumentException("Dimensions of source and target data do not match");
            }

            // Order 0 asks for values; order k from 1 to the dimension count asks for the
            // derivative along coordinate k.
            if (interpolationOrder < 0 || interpolationOrder > _nDim)
            {
                throw new System.ArgumentException("Interpolation order is out of range");
            }

            // Set up the T matrix = Ntarget x (Nsource + 1) --- note the +1
            int nTarget = targetPoints.Count;
            double[][] t = new double[nTarget][];    
            
            for (int i = 0; i < nTarget; i++)
            {
                t[i] = new double[_nSource + 1];
                for (int j = 0; j < _nSource; j++)
                {
                    // Source comes first and target second, so each basis differentiates with
                    // respect to the target coordinate.
                    t[i][j] = _rbf.BasisFunction(_sourcePoints[j], targetPoints[i], interpolationOrder);
                }
            }

            if (interpolationOrder == 0)    // then it's a distance between points
            {
                for (int i = 0; i < nTarget; i++)
                {
                    t[i][_nSource] = 1.0;
                }
            }
            else
            {
                // The constant term has zero derivative, so its column is 0 for derivative rows.
                for (int i = 0; i < nTarget; i++)
                {
                    t[i][_nSource] = 0.0;
                }
            }

            _targetH = new Matrix(t);
        }

        public IList<double> Solve(IList<double> sourceData)
        {
            if (_targetH == null)
            {
                throw new System.NullReferenceException("Cannot find target matrix, call ComputeTargetInfluence first");
            }

            if (sourceData.Count != _nSource)
            {
                throw new System.ArgumentException("Number of source scalar data points don't match");
            }

            // It would be very bad to transform the array in place since the interpolation
            // order is to be determined next.
            double[] data = new double[_nSource + 1];
            sourceData.CopyTo(data, 0);
            // The trailing zero is the right-hand side of the sum-to-zero row added in the
            // constructor.
            data[_nSource] = 0.0;

            _alpha = new ColumnVector(_luH.Solve(data));

            // The last weight is the constant term. Example: with default targets and order 0,
            // each row of T equals an upper row of H, so the result reproduces sourceData.
            return _targetH.MatrixMultiply(_alpha).ExtractColumn(0);
        }
    }
}
