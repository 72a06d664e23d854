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
        SORGaussSeidel,

        /// <summary>
        /// Names part 003's callers use. LuDecomposition and SOR name the methods above; QRinPlace
        /// asks for a direct (factorization) solve, given by the LU decomposition.
        /// </summary>
        LuDecomposition = LUDecomposition,
        SOR = SORGaussSeidel,
        QRinPlace = LUDecomposition
    }
}
