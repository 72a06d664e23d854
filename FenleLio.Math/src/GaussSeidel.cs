using System;
using System.Linq;

namespace FenleLio.Math
{
    /// <summary>
    /// Routines to solve a linear system Ax = b by iteration.  The iterations has not been optimized for high performance,
    /// there's clearly room for improvment here.
    /// </summary>
    public static class GaussSeidel
    {
        /// <summary>
        /// Performs the Gauss-Seidel solution approximation algorithm.  This is essentially just matrix multiplication
        /// Less computationally intesive
        /// </summary>
        /// <param name="A">Matrix to solve sysetm</param>
        /// <param name="b">Right hand side column vector</param>
        /// <param name="x0">Initial guess</param>
        /// <param name="maxSteps">Max # of steps to take</param>
        /// <param name="tolerance">tolerance</param>
        /// <returns>Final solution</returns>
        static public Matrix GaussSeidelSolve(Matrix A, Matrix b, Matrix x0, int maxSteps, double tolerance)
        {
            // The method assumes every diagonal entry of A is nonzero, because each row update
            // divides by A[xrow, xrow].
            if (!A.IsSquare)
                throw new ArgumentException("Matrix A must be square");
            if (b.Columns != 1 || x0.Columns != 1)
                throw new ArgumentException("Matrices x and b must be column vectors for this iterative implementation");
            if (A.Rows != b.Rows || A.Rows != x0.Rows)
                throw new ArgumentException("Input matrix and vectors must have same number of rows");

            int x0Rows = x0.Rows;
            // Two separate arrays are kept. currentX is overwritten during a sweep, and priorX
            // keeps the previous sweep's values for the convergence test.
            double[] currentX = x0.ExtractColumn(0), priorX=x0.ExtractColumn(0);


            double sumTerm = 0;
            // The step counter starts at 1, so at most maxSteps - 1 sweeps run. With maxSteps of 1
            // or less, the values of x0 are returned without any sweep.
            for(int step=1; step < maxSteps; ++step)
            {
                for(int xrow=0; xrow<x0Rows; ++xrow)
                {
                    sumTerm = 0;

                    // Optimization opportunity: A lot of work being done here.  Storing a preprocessed version of A that
                    // included the '1/A(i,i)' factor may be beneficial.
                    for (int coef = 0; coef < xrow; ++coef)
                        sumTerm += A[xrow, coef] * currentX[coef];
                    // Entries before xrow already hold this sweep's new values, and entries after
                    // it still hold last sweep's. Using the new values at once is what makes this
                    // Gauss-Seidel rather than Jacobi.
                    for(int coef = xrow+1; coef<x0Rows; ++coef)
                        sumTerm += A[xrow, coef] * currentX[coef];
                    currentX[xrow] = (b[xrow, 0] - sumTerm) / A[xrow, xrow];
                }
                double error = 0;
                // The error is the largest absolute change of any single component between two
                // consecutive sweeps, not the residual of Ax = b.
                for(int i=0; i!=x0Rows; ++i)
                {
                    error = System.Math.Max(error, System.Math.Abs(currentX[i] - priorX[i]));
                    priorX[i] = currentX[i];
                }
                if (error < tolerance)
                    break;
            }

            return new ColumnVector(currentX);
        }
        /// <summary>
        /// Modifies the GaussSeidel algorithm by includeing the relaxation factor w.  Convergence is not guaranteed to occur
        /// for this algorithm.
        /// 
        /// </summary>
        static public Matrix SuccessiveOverRelaxation(Matrix A, Matrix b, Matrix x0, int maxSteps, double tolerance, double relaxationFactor)
        {
            if (!A.IsSquare)
                throw new ArgumentException("Matrix A must be square.");
            if (A.Rows != b.Rows || A.Rows != x0.Rows)
                throw new ArgumentException("Input matrix and vectors must have same number of rows.");
            if (b.Columns != 1 || x0.Columns != 1)
                throw new ArgumentException("Matrices x and b must be column vectors for this iterative implementation.");

            int x0Rows = x0.Rows;
            double[] currentX = x0.ExtractColumn(0), priorX = x0.ExtractColumn(0);


            double sumTerm = 0;
            // As in GaussSeidelSolve, at most maxSteps - 1 sweeps run.
            for (int step = 1; step < maxSteps; ++step)
            {
                for (int xrow = 0; xrow < x0Rows; ++xrow)
                {
                    sumTerm = 0;

                    // Optimization opportunity: A lot of work being done here.  Storing a preprocessed version of A that
                    // included the '1/A(i,i)' factor may be beneficial.
                    for (int coef = 0; coef < xrow; ++coef)
                        sumTerm += A[xrow, coef]*currentX[coef];
                    for (int coef = xrow + 1; coef < x0Rows; ++coef)
                        sumTerm += A[xrow, coef]*currentX[coef];
                    // sumTerm now holds the plain Gauss-Seidel value for this row, before
                    // relaxation is applied.
                    sumTerm = (b[xrow, 0] - sumTerm)/A[xrow, xrow];

                    // A factor of 1 gives plain Gauss-Seidel. For example, with current 2,
                    // Gauss-Seidel value 4 and factor 1.5, the new value is 2 + (4 - 2) * 1.5 = 5.
                    currentX[xrow] = currentX[xrow] + (sumTerm - currentX[xrow]) * relaxationFactor;
                    // SOR - the magic part, here.
                }

                double error = 0;

                for (int i = 0; i != x0Rows; ++i)
                {
                    error = System.Math.Max(error, System.Math.Abs(currentX[i] - priorX[i]));
                    priorX[i] = currentX[i];
                }
                if (error < tolerance)
                    break;
            }

            return new ColumnVector(currentX);
        }
        /// <summary>
        /// Conjugate Gradient Method
        /// </summary>
        static public Matrix ConjugateGradient(Matrix A, Matrix b, Matrix x0, int maxSteps, double rTolerance)
        {
            if (!A.IsSquare)
                throw new ArgumentException("Matrix A must be square");
            if (b.Columns != 1 || x0.Columns != 1)
                throw new ArgumentException("Matrices x and b must be column vectors for this iterative implementation");
            if (A.Rows != b.Rows || A.Rows != x0.Rows)
                throw new ArgumentException("Input matrix and vectors must have same number of rows");

            int n = x0.Rows;

            // Initial residual r_0 = b - A x_0, first search direction p_0 = r_0
            ColumnVector x = new ColumnVector(x0), r = new ColumnVector(b - A * x0);
            ColumnVector p = new ColumnVector(r);
            double rsold = MatrixUtility.DotProduct(r,r), rsnew;

            // The conjugate gradient method assumes A is symmetric positive definite; no check is
            // made for it. This loop counts from 0, so up to maxSteps iterations run.
            for(int step=0; step<maxSteps; ++step)
            {
                ColumnVector Ap = new ColumnVector(A * p);
                
                // alpha_k = rold/(w'Aw)
                var alpha = rsold / MatrixUtility.DotProduct(p, Ap);
                // On the first step p equals r. If the starting residual is zero, p·Ap is also
                // zero and alpha came out as 0/0 = NaN, so it is forced to 0 to leave x unchanged.
                if (rsold == 0)
                    alpha = 0;
                x.AssignAdd(p.ScalarMultiply(alpha));

                // form r_(k + 1) = r_k - alpha_k * A w
                r.AssignAddScale(Ap.ScalarMultiply(alpha), -1);

                // check r_(k + 1) against tol
                rsnew = MatrixUtility.DotProduct(r, r);
                // This test uses the Euclidean length of the residual, sqrt(r·r), unlike the
                // step-change test in the two methods above.
                if (System.Math.Sqrt(rsnew) < rTolerance)
                    break;

                // p_(k + 1) = r_(k + 1) + (rsnew/rsold)*p
                p = new ColumnVector(r.Add(p.ScalarMultiply(rsnew / rsold)));
                // rsold must be updated only after p is built, because the ratio rsnew / rsold
                // needs the old value.
                rsold = rsnew;
            }

            return x;
        }
    }
}
