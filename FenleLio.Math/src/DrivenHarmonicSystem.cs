namespace FenleLio.Math {
  /// <summary>
  /// This is a linear model of a system with an arbitrary number of degrees of freedom subject
  /// to harmonic forcing and damping.
  /// </summary>
  /// <remarks>
  /// The system solved is of the form A \ddot{x} + B \dot{x} + C x = F e^{i \omega t},
  /// where A, B, C are the system's mass, damping, and restoring matrices, respectively.  
  /// </remarks>
  public class DrivenHarmonicSystem {
    /// <summary>
    /// Number of degrees of freedom, taken from the column count of A; every other matrix and the
    /// forcing vector must match it.
    /// </summary>
    private int _nDof;
    private double _omega;
    private CMatrix _x;

    /// <summary>
    /// Constructs the DrivenHarmonicSystem model with the specified mass,
    /// damping, restoring matrices, forcing vector and frequency.
    /// </summary>
    /// <param name="A">mass matrix</param>
    /// <param name="B">damping matrix</param>
    /// <param name="C">restoring matrix</param>
    /// <param name="F">forcing vector</param>
    /// <param name="omega">forcing freqency</param>
    public DrivenHarmonicSystem(IMatrix A, IMatrix B, IMatrix C, ComplexVal[] F, double omega) {
      // Read before the square check, so a non-square A still sets this, but the constructor
      // throws before the object is usable.
      _nDof = A.Columns;
      _omega = omega;

      if (!(A.IsSquare))
        throw new System.ArgumentException("A must be square.");
      if (B.Columns != _nDof || !(B.IsSquare))
        throw new System.ArgumentException("Bad damping matrix B.");
      if (C.Columns != _nDof || !(C.IsSquare))
        throw new System.ArgumentException("Bad restoring matrix C.");
      if (F.Length != _nDof)
        throw new System.ArgumentException("Bad forcing vector F.");

      // Dynamic stiffness Z = C - omega^2 A + i omega B, from substituting x = X e^{i omega t};
      // e.g. A=1, B=0.1, C=4, omega=2 gives Z = 0 + 0.2i.
      CMatrix z = new CMatrix(_nDof, _nDof);
      for (int i = 0; i < _nDof; i++) {
        for (int j = 0; j < _nDof; j++) {
          z[i, j] = new ComplexVal(-omega*omega*A[i, j] + C[i, j], omega*B[i, j]);
        }
      }
      CLuDecomposition lu = new CLuDecomposition();
      // A singular Z, such as an undamped system driven exactly at a natural frequency, fails here
      // instead of yielding infinite amplitudes.
      if (!(lu.Decompose(z)))
        throw new System.ArgumentException("Couldn't decompose complex matrix");
      // The solution is a single complex column of amplitudes X, one row per degree of freedom;
      // the Evaluate methods read column 0.
      _x = lu.Solve(new CMatrix(F));
    }

    /// <summary>
    /// Returns the DegreesOfFreedom that this model was built with.
    /// </summary>
    /// <value>The number of degrees of freedom, or the number of columns in
    /// a constructor-supplied matrix</value>
    public int DegreesOfFreeom {
      get {
        return _nDof;
      }
    }

    /// <summary>
    /// Returns the frequency specified in the constructor.
    /// </summary>
    public double Frequency {
      get {
        return _omega;
      }
    }

    /// <summary>
    /// Returns the vector of coefficients.
    /// </summary>
    public CMatrix Coefficients {
      get {
        return _x;
      }
    }

    /// <summary>
    /// Evaluates the complex vector x at a point in time.
    /// </summary>
    /// <param name="t">time</param>
    /// <returns>time history of x values</returns>
    public double[] EvaluateX(double t) {
      double[] result = new double[_nDof];
      // Unit phasor e^{i omega t}; the physical response is the real part of X times it.
      ComplexVal e = ComplexVal.Polar(_omega*t);
      
      for (int i = 0; i < _nDof; i++) 
        result[i] = (_x[i, 0]*e).Real;
      
      return result;
    }

    /// <summary>
    /// Evaluates the complex vector \dot{x} at a point in time.
    /// </summary>
    /// <param name="t">time</param>
    /// <returns>time history of \dot{x} values</returns>
    public double[] EvaluateXdot(double t) {
      double[] result = new double[_nDof];
      // Differentiating X e^{i omega t} multiplies by i omega, which shifts phase by a quarter
      // cycle.
      ComplexVal e = new ComplexVal(0, _omega) * ComplexVal.Polar(_omega*t);
      
      for (int i = 0; i < _nDof; i++) 
        result[i] = (_x[i, 0]*e).Real;
      
      return result;
    }

    /// <summary>
    /// Evaluates the complex vector \ddot{x} at a point in time.
    /// </summary>
    /// <param name="t">time</param>
    /// <returns>time history of \ddot{x} values</returns>
    public double[] EvaluateXdotdot(double t) {
      double[] result = new double[_nDof];
      // A second derivative multiplies by (i omega)^2 = -omega^2, so acceleration is displacement
      // scaled by -omega^2.
      ComplexVal e = new ComplexVal(-_omega*_omega, 0) * ComplexVal.Polar(_omega*t);
      
      for (int i = 0; i < _nDof; i++) 
        result[i] = (_x[i, 0]*e).Real;

      return result;
    }
  }
}
