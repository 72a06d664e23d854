namespace FenleLio.Math
{
    /// <summary>
    /// The type of complex matrix solver to use.
    /// </summary>
    public enum ComplexMatrixSolverType
    {
        /// <summary>
        /// LUDecomposition
        /// </summary>
        LUDecomposition,
        /// <summary>
        /// Gauss-Seidel iteration
        /// </summary>
        GaussSeidel,
        /// <summary>
        /// Direct Gaussian elimination
        /// </summary>
        GaussianElimination,
        /// <summary>
        /// Successive over-relaxation Gauss-Seidel iteration
        /// </summary>
        SORGaussSeidel
    }
}
