using FenleLio.Framework;

namespace FenleLio.Math {
  /// <summary>
  /// This is a basic model of a multi-degree of freedom system subject to
  /// external and damping forcing.  
  /// </summary>
  /// <remarks>
  /// <para>
  /// The system that is being solved is of the form A \ddot{x} + B \dot{x} + C x = F e^{i \omega t},
  /// where A, B, C and F are the system's mass, damping, restoring matrices and forcing respectively
  /// </para>
  /// </remarks>
  [NoAutoRoundTripTest()]
  public class MultiDOFSystemODE : FenleLio.Math.DifferentialEquation<DifferentialState> {
    /// <summary>
    /// Degrees of freedom; the state vector is laid out as t, then nDof positions x1.., then nDof
    /// velocities y1.., giving 2*nDof+1 entries.
    /// </summary>
    private int _nDof;
    private bool _hasDamping;
    private bool _hasRestoring;
    private bool _hasForcing;
    private IMatrix _mass;
    /// <summary>
    /// LU of the mass matrix is kept so each Evaluate solves A xdotdot = f without refactoring; it
    /// must be rebuilt whenever the mass changes.
    /// </summary>
    private LuDecomposition2 _massLu;
    private IMatrix _damping;
    private IMatrix _restoring;
    private ComplexVal[] _forcing;
    private double _omegaForcing;
    private bool[] _constrainedModes;
    private double[] _constraintForce;
    /// <summary>
    /// Net applied force F - Cx - B xdot from the last Evaluate, replaced by a new array on every
    /// call.
    /// </summary>
    private double[] _rhsForce;

    /// <summary>
    /// Creates the ODE based on the specified mass matrix.
    /// </summary>
    public MultiDOFSystemODE(IMatrix mass) : base() {
      _nDof = mass.Columns;

      if (!(mass.IsSquare))
        throw new System.ArgumentException("Mass matrix must be square.");

      _mass = new Matrix(mass);
      _massLu = new LuDecomposition2(mass, true);
      _hasDamping = false;
      _hasRestoring = false;
      _hasForcing = false;
      _constrainedModes = new bool[_nDof];
      _constraintForce = new double[_nDof];
      _rhsForce = new double[_nDof];

      // Initialize state vector
      _forcing = new ComplexVal[_nDof];
      // State order is fixed here and relied on by Evaluate: index 0 is time, 1..nDof are x,
      // nDof+1..2nDof are velocities.
      _state.AddStateVariable(new StateVariable(new StateVariableDescriptor("t", Extent1d.Open), 0.0, true));
      for (int i = 0; i < _nDof; i++)
        _state.AddStateVariable(new StateVariable(new StateVariableDescriptor("x"+(i+1).ToString(), Extent1d.Open), 0.0, true));
      for (int i = 0; i < _nDof; i++)
        _state.AddStateVariable(new StateVariable(new StateVariableDescriptor("y"+(i+1).ToString(), Extent1d.Open), 0.0, true));
    }

    /// <summary>
    /// Gets the DegreesOfFreedom that this model was built with.
    /// </summary>
    /// <value>The number of degrees of freedom, or the number of columns in
    /// a constructor-supplied matrix</value>
    public int DegreesOfFreeom {
      get {
        return _nDof;
      }
    }

    /// <summary>
    /// Gets or sets the mass matrix A.
    /// </summary>
    /// <value>The mass matrix</value>
    public IMatrix Mass {
      get {
        return _mass;
      }
      // Setting the mass also refactors the LU, keeping the cached factorisation consistent with
      // the matrix.
      set {
        if (value.Columns != _nDof || !(value.IsSquare))
          throw new System.ArgumentException("Inconsistent mass matrix.");
        _mass = new Matrix(value);
        _massLu = new LuDecomposition2(_mass, true);
      }
    }

    /// <summary>
    /// Gets or sets the damping matrix B.
    /// </summary>
    /// <value>The damping matrix</value>
    public IMatrix Damping {
      get {
        return _damping;
      }
      // Damping, restoring and forcing are optional; until set, their flags stay false and
      // Evaluate skips those terms.
      set {
        if (value.Columns != _nDof || !(value.IsSquare))
          throw new System.ArgumentException("Inconsistent damping matrix.");
        _damping = new Matrix(value);
        _hasDamping = true;
      }
    }

    /// <summary>
    /// Gets or sets the stiffness matrix C.
    /// </summary>
    /// <value>The stiffness matrix</value>
    public IMatrix Restoring {
      get {
        return _restoring;
      }
      set {
        if (value.Columns != _nDof || !(value.IsSquare))
          throw new System.ArgumentException("Inconsistent restoring matrix.");
        _restoring = new Matrix(value);
        _hasRestoring = true;
      }
    }

    /// <summary>
    /// Gets or sets the external forcing vector F.
    /// </summary>
    /// <value>The external forcing vector</value>
    public ComplexVal[] Forcing {
      get {
        return _forcing;
      }
      set {
        if (value.Length != _nDof)
          throw new System.ArgumentException("Inconsistent forcing functions.");
        // Values are copied element by element into the owned array, so later changes to the
        // caller's array have no effect.
        for (int i = 0; i < _nDof; ++i)
          _forcing[i] = new ComplexVal(value[i]);
        _hasForcing = true;
      }
    }

    /// <summary>
    /// Gets or sets the angular frequency of the external forcing.
    /// </summary>
    /// <value>The external forcing angular frequency</value>
    public double ForcingFrequency {
      get {
        return _omegaForcing;
      }
      set {
        _omegaForcing = value;
      }
    }

    /// <summary>
    /// Gets or sets the constraints for each mode.
    /// </summary>
    /// <value>The constraints for each mode</value>
    public bool[] Constraints {
      get {
        return _constrainedModes;
      }
      set {
        if (value.Length != _nDof)
          throw new System.ArgumentException("Inconsistent constraint count.");
        // Copied into the owned array; true marks a degree of freedom whose acceleration is
        // constrained.
        for (int i = 0; i < _nDof; ++i)
          _constrainedModes[i] = value[i];
      }
    }

    /// <summary>
    /// Gets a value indicating whether there are any constraints.
    /// </summary>
    /// <value><c>true</c> if there has constraints;
    /// otherwise, <c>false</c>.</value>
    public bool HasConstraints {
      get {
        bool retval = false;
        // True if any single degree of freedom is constrained; false for an all-false array.
        foreach (bool b in _constrainedModes) 
          retval |= b;
        return retval;
      }
    }

    /// <summary>
    /// Gets the RHS force vector F - Cx - B\dot{x}.
    /// </summary>
    /// <value>The RHS vector</value>
    public double[] RHSForce {
      get {
        return _rhsForce;
      }
    }

    /// <summary>
    /// Gets the constraint force vector.
    /// </summary>
    /// <value>The constraint force vector</value>
    public double[] ConstraintForce {
      get {
        return _constraintForce;
      }
    }

    /// <summary>
    /// Copies the current state.
    /// </summary>
    /// <returns>An IState</returns>
    public override IState CopyState() {
      return new DifferentialState(_state);
    }

    /// <summary>
    /// Evaluates the specified state vector.
    /// </summary>
    /// <param name="stateVector">The state vector</param>
    /// <returns><c>true</c> if did not indicate a stop condition.</returns>
    public override bool Evaluate(System.Collections.Generic.IList<double> stateVector) {
      // The state vector should be 2*nDof+1
      if (stateVector.Count != 2*_nDof+1)
        throw new System.ArgumentException("State vector must have a count of 2*ndof+1");

      // Update state
      _state.Update(stateVector);

      // Compute RHS : right hand side of ODE: functional evaluation.
      double time = stateVector[0];
      // Split the flat state into position and velocity vectors using the fixed layout from the
      // constructor.
      ColumnVector x = new ColumnVector(_nDof);
      ColumnVector xdot = new ColumnVector(_nDof);
      for (int i = 0; i < _nDof; ++i) {
        x[i] = stateVector[i+1];
        xdot[i] = stateVector[i+1+_nDof];
      }

      // Initialize force to 0
      _rhsForce = new double[_nDof];

      // Compute the damping force - B\dot{x}
      if (_hasDamping) {
        IMatrix dv = _damping.MatrixMultiply(xdot);

        // accumulate damping forces
        for (int i = 0; i < _nDof; ++i) 
          _rhsForce[i] -= dv[i,0];
      }

      // Compute the restoring force - Cx.
      if (_hasRestoring) {
        IMatrix rv = _restoring.MatrixMultiply(x);

        // accumulate restoring forces
        for (int i = 0; i < _nDof; ++i) 
          _rhsForce[i] -= rv[i,0];
      }

      // Compute external forcing
      if (_hasForcing) {
        // Only the real part of F e^{i omega t} acts as a physical force; for F = 1 and omega t =
        // pi/2 the contribution is 0.
        ComplexVal eTerm = ComplexVal.Polar(_omegaForcing*time);
        
        // accumulate external forces
        for (int i = 0; i < _nDof; ++i) {
          ComplexVal x1 = _forcing[i]*eTerm;
          _rhsForce[i] += x1.Real;
        }
      }

      double[] xdotdot;
      // With constraints the system is solved with constrained accelerations and reaction forces;
      // otherwise reaction forces are reset to zero.
      if (HasConstraints) {
        // Enforce constraints
        ColumnVector u = new ColumnVector(_nDof);
        // build list of constrained modes
        System.Collections.Generic.IList<int> constrainedModes = new System.Collections.Generic.List<int>();
        for (int i = 0; i < _nDof; ++i)
          if (_constrainedModes[i])
            constrainedModes.Add(i);
        MatrixUtility.SolvePhysicallyConstrainedSystem(_mass, u, new ColumnVector(_rhsForce) , constrainedModes
                                                       , out xdotdot, out _constraintForce);
      } else {
        // Compute acceleration
        xdotdot = _massLu.Solve(_rhsForce);
        _constraintForce = new double[_nDof];
      }

      // update ratevariables:
      _state.RateVariables[0].Value = 1;
      for (int i = 0; i < _nDof; ++i) {
        _state.RateVariables[i+1].Value = xdot[i];
        _state.RateVariables[i+1+_nDof].Value = xdotdot[i];
      }

      // This model never signals a stop condition.
      return true;
    }
  }
}
