namespace FenleLio.Math {
  /// <summary>
  /// This is a linear model of an undamped system with any number of degrees of freedom.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The system solved is of the form A \ddot{x} + C x = 0,
  /// where A, C are the system's mass and restoring matrices, respectively.  
  /// </para>
  /// In effect the matrices are eigoendecomposed and the system of differential
  /// equations is decoupled.
  /// </remarks>
  public class UndampedHarmonicSystem {
    private int _nDof;
    private double[] _omegas;
    private Matrix _eigenvectorMatrix;
    private IMatrix _A0;
    private IMatrix _B0;

    /// <summary>
    /// Constructs the set of uncoupled undamped equations of motion
    /// based on the mass and stiffness matricies passed in.
    /// </summary>
    /// <param name="A">the mass matrix</param>
    /// <param name="C">the stiffness matrix</param>
    public UndampedHarmonicSystem(IMatrix A, IMatrix C) {
      _nDof = A.Columns;

      if (!(A.IsSquare))
        throw new System.ArgumentException("A must be square.");
      if (C.Columns != _nDof || !(C.IsSquare))
        throw new System.ArgumentException("Bad restoring matrix C.");

      double e;

      // Eigenproblem of inv(A) C: eigenvalues are omega^2 of each mode, eigenvectors the mode
      // shapes; A must be invertible.
      EigenvalueDecomposition eigenDecomp = new EigenvalueDecomposition(A.Inverse.MatrixMultiply(C));
      _omegas = new double[_nDof];
      _eigenvectorMatrix = new Matrix(eigenDecomp.EigenvectorMatrix);

      // Compute mode frequencies and normalize eigenvectors
      for (int i = 0; i < _nDof; i++) {
        e = eigenDecomp.RealEigenvalues[i];
        // Every eigenvalue must be real and positive for a real frequency; a zero or negative
        // value, as from an unrestrained rigid-body mode, is rejected.
        if (eigenDecomp.ImaginaryEigenvalues[i] != 0 || e <= 0) {
          throw new System.ArgumentException("Imaginary eigenvalue in mode", i.ToString());
        }
        // Mode frequency is the square root of its eigenvalue, e.g. eigenvalue 9 gives omega 3.
        _omegas[i] = System.Math.Sqrt(e);
        double vLength = 0;
        for (int j = 0; j < _nDof; j++) {
          vLength = vLength + _eigenvectorMatrix[j, i] * _eigenvectorMatrix[j, i];
        }
        // Scale each mode shape column to unit 2-norm; e.g. (3,4) becomes (0.6,0.8).
        vLength = 1 / System.Math.Sqrt(vLength);
        for (int j = 0; j < _nDof; j++) {
          _eigenvectorMatrix[j, i] = _eigenvectorMatrix[j, i] * vLength;
        }
      }
    }

    /// <summary>
    /// Gets the number of degrees of freedom.
    /// </summary>
    /// <value>The number of DOF</value>
    public int DegreesOfFreeom {
      get {
        return _nDof;
      }
    }

    /// <summary>
    /// Gets the mode frequencies.
    /// </summary>
    /// <value>The mode frequencies (array)</value>
    public double[] ModeFrequencies {
      get {
        return _omegas;
      }
    }

    /// <summary>
    /// Gets the mode shapes. These are normalized so that the 2-norm of the
    /// coefficient vector is 1.
    /// </summary>
    /// <value>The mode shape matrix.</value>
    /// <remarks>
    /// Note that this class does not exert control over the returned matrix, and
    /// that it is the modifyable raw matrix., not a copy.  Unless there is a really
    /// good reason, user code should not modify the returned matrix in any manner.
    /// </remarks>
    public IMatrix ModeShapes {
      get {
        return _eigenvectorMatrix;
      }
    }

    /// <summary>
    /// Applies the initial conditions to the ODE system, and compute the amplitude
    /// of each mode.
    /// </summary>
    /// <param name="x0">initial displacement</param>
    /// <param name="xDot0">initial velocity</param>
    public void ApplyInitialConditions(System.Collections.Generic.IList<double> x0, System.Collections.Generic.IList<double> xDot0) {
      if (x0.Count != _nDof || xDot0.Count != _nDof)
        throw new System.ArgumentException("Inconsistent number of initial conditions.");

      // Modal coordinates of the initial state: x0 = Phi a, so a = inv(Phi) x0; likewise for the
      // velocity.
      _A0 = _eigenvectorMatrix.Inverse.MatrixMultiply(new ColumnVector(x0));
      _B0 = _eigenvectorMatrix.Inverse.MatrixMultiply(new ColumnVector(xDot0));

      for (int i = 0; i < _nDof; ++i) {
        // Each mode is q = a cos(omega t) + b sin(omega t), whose initial velocity is b omega, so
        // b = qdot0 / omega. Must be called before EvaluateX.
        _B0[i, 0] /= _omegas[i];
      }
    }

    /// <summary>
    /// Evaluates the x vector at a specified moment in time.
    /// </summary>
    /// <param name="t">time</param>
    /// <returns>A time history.</returns>
    /// <remarks>
    /// For time zero this returns the initial displacement passed to
    /// ApplyInitialConditions.
    /// </remarks>
    public double[] EvaluateX(double t) {
      Matrix b = new Matrix(_nDof, 1);
      Matrix c = new Matrix(_nDof, 1);
      ComplexVal v;
      for (int i = 0; i < _nDof; i++) {
        // Real part gives cos(omega t) and imaginary part sin(omega t) for each mode.
        v = ComplexVal.Polar(_omegas[i]*t);
        b[i, 0] = _A0[i, 0]*v.Real;
        c[i, 0] = _B0[i, 0]*v.Imaginary;
      }
      // Map modal responses back to physical coordinates through the mode shape matrix.
      return (_eigenvectorMatrix*(b+c)).ExtractColumn(0);
    }
  }
}
