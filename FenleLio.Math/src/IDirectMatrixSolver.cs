namespace FenleLio.Math
{
    /// <summary>
    /// A direct matrix solver interface -- doesn't have to perform iterations.
    /// </summary>
    public interface IDirectMatrixSolver
    {
        /// <summary>
        /// The description of this solver.
        /// </summary>
        string Description { get;}
        /// <summary>
        /// The size of matrix A.
        /// </summary>
        int N {get;}
        /// <summary>
        /// Decompose the matrix A (Ax = b) prior to Solve being called.
        /// </summary>
        void Decompose();
        /// <summary>
        /// Solve the system of equations Ax = b and provide x.
        /// </summary>
        /// <param name="b">The right hand side (b) of the equation Ax = c where A is the matrix, c is the constants.</param>
        /// <returns>The solution x.</returns>
        double[] Solve(double[] b);
    }
}
