namespace FenleLio.Math
{
  /// <summary>
  /// An enumeration of the solver types that are avaialble.
  /// </summary>
  public enum MatrixSolverType
  { 
    /// <summary>
    /// The Lower, Upper decomposition solver.
    /// </summary>
    LUD, 

    /// <summary>
    /// The LUD solver, implemented by MKL.
    /// </summary>
    LUDmkl, 

    /// <summary>
    /// The gauss-seidel solver.
    /// This is a slow-converging solver algorithm. It is robust to small diagonal
    /// elements; however, convergence is typically slow.
    /// </summary>
    GaussSeidel, 

    /// <summary>
    /// The successive over-relaxation solver.
    /// </summary>
    SOR,

    /// <summary>
    /// The conjugate gradient solver.
    /// </summary>
    /// <remarks>
    /// The conjugate gradient method is a fast converging (typically), but 
    /// is fragile in the presence of small diagonal terms.
    /// </remarks>
    ConjugateGradient,

    // Named as part 003's callers spell them: the LU factorizations (managed or MKL), the
    // iterative methods, and the GPU targets that factor nothing in managed code.
    LU = LUD,
    LuFactorSerial = LUD,
    Managed = LUD,
    DirectSolve = LUD,
    Default = LUD,
    LUMKL = LUDmkl,
    LuFactorDirect = LUDmkl,
    MKL = LUDmkl,
    GS = GaussSeidel,
    SuccessiveOverRelaxation = SOR,
    CGNE = ConjugateGradient,
    Native,
    CUDA,
    GPU
  };
}
