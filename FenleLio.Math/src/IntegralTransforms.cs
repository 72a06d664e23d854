namespace FenleLio.Math {
  // Integral transform classes...

  #region Trapezoidal exponential integrator
  /// <summary>
  /// Computes the integral from the start of the series multiplied by an exponential function of 
  /// the form <math>e^{-kx}</math> at a later point.
  /// </summary>
  public class TrapezoidalExponentialIntegrator {
    private double _k;
    private double _x0;
    /// <summary>
    /// Integrand value already multiplied by e^{kx} at the last point.
    /// </summary>
    private double _f0ex0;
    private double _area;

    /// <summary>
    /// Creates the integrator with a specified exponential coefficient.
    /// </summary>
    /// <param name="k">exponential coefficient k</param>
    /// <remarks>
    /// Coefficient k cannot be zero, in this case use TrapezoidalIntegrator instead.
    /// </remarks>
    public TrapezoidalExponentialIntegrator(double k) {
      // k = 0 would divide by zero in the step weights.
      if (k == 0)
        throw new System.ArgumentException("Exponential coefficient in TrapezoidalExponentialIntegrator cannot be zero, use TrapezoidalIntegrator instead.");

      _k = k;
      _x0 = 0;
      _f0ex0 = 0;
      _area = 0;
    }

    /// <summary>
    /// Resets the calculation, as will be required for multiple applications.
    /// </summary>
    /// <param name="x0">the starting x position of the function being integratedd</param>
    /// <param name="f0">the starting y position of the function being integrated</param>
    public void Reset(double x0, double f0) {
      _x0 = x0;
      // The first step must follow Reset, which sets the start point and its weighted value.
      _f0ex0 = f0 * System.Math.Exp(_k * x0);
      _area = 0;
    }

    /// <summary>
    /// Takes a step forward of the numerical integration, accumulating area within the
    /// running sum results.
    /// </summary>
    /// <param name="x1">x value of the next point</param>
    /// <param name="f1">y value at the next point</param>
    /// <remarks>
    /// This function has been validated somewhat by comparison between output of waveform
    /// generators fed into integrators and the results or in previous lab tests, although
    /// hand validation has not been done at this point.  Just remember, accuracy is questionable.
    /// The running result can be retrieved at any point by invoking the Area property.
    /// <para>
    /// This form of integration demonstrates some rounding error as the number of iterations
    /// becomes largenr.  On the order of 1000 or more steps will begin to show this rounding
    /// error in greater magnitude.  The error is negligible for typical applications and the
    /// number of steps required for accuracy.
    /// </para>
    /// </remarks>
    public void Step(double x1, double f1) {
      double dx = x1 - _x0;
      double nextVal = f1 * System.Math.Exp(_k * x1);

      // Due to limits, we yield no net change...
      if (dx == 0) {
        _f0ex0 = nextVal;
        return;
      }

      double parameter = _k * dx;

      // Exact weights for a linear f times e^{kx} over one interval; both are of order (k dx)^2/2
      // for small k dx, so very small steps lose precision to cancellation.
      double firstFunct = System.Math.Exp(parameter) - 1 - parameter;
      double secondFunct = System.Math.Exp(-parameter) - 1 + parameter;
      // Dividing by k*k*dx completes the interval integral; the sum is carried from the first
      // point.
      _area = _area + (firstFunct * _f0ex0 + secondFunct * nextVal) / (_k * parameter);

      _x0 = x1;
      _f0ex0 = nextVal;
    }

    /// <summary>
    /// Gets the result of all the Step calculations to date.
    /// </summary>
    /// <value>The current area approximation</value>
    public double Area {
      get {
        return _area;
      }
    }
  }
  #endregion
  #region Trapezoidal - FilonStyle Integration
  /// <summary>
  /// Computes the integral from the start of the series multiplied by an oscillatory function 
  /// of the form <math>e^{i \omega x}</math> at a later point.
  /// </summary>
  public class TrapezoidalFilonIntegrator {
    private double _w;
    private double _x0;
    private ComplexVal _f0ex0;
    private ComplexVal _area;
    private ComplexVal _one;

    /// <summary>
    /// Creates the integrator with a specific oscillatory frequency w. Excluding signal
    /// phase offsets this integrator is sensitive to the direction that the forcing applies the
    /// result to.  You will have to make alterations to the function result by multiplying it
    /// by a <math>\pm i</math> to reflect the correct sign when you invoke the Area property.
    /// </summary>
    /// <param name="w">The oscillatory frequency</param>
    /// <remarks>
    /// Do not use this for zero frequency, in that case use TrapezoidalIntegrator instead.
    /// </remarks>
    public TrapezoidalFilonIntegrator(double w) {
      if (w == 0)
        throw new System.ArgumentException("Oscillatory coefficient in TrapezoidalFilonIntegrator cannot be zero, use TrapezoidalIntegrator instead.");

      _w = w;
      _x0 = 0;
      _f0ex0 = new ComplexVal();
      _area = new ComplexVal(0, 0);
      _one = new ComplexVal(1, 0);
    }

    /// <summary>
    /// Resets the integration, allowing multiple usages.
    /// </summary>
    /// <param name="x0">the starting x postiion</param>
    /// <param name="f0">the starting y position</param>
    public void Reset(double x0, double f0) {
      _x0 = x0;
      // Stores f0 e^{i w x0} as a complex value with magnitude f0 and phase w x0.
      _f0ex0 = ComplexVal.Polar(f0, _w * _x0);
      _area = new ComplexVal(0, 0);
    }

    /// <summary>
    /// Steps the integrator forward one point.a
    /// </summary>
    /// <param name="x1">real value of the x coordinate</param>
    /// <param name="f1">the function value of the integrand at the given x value</param>
    /// <remarks>
    /// This function has been validated somewhat by comparison between output of waveform
    /// generators fed into integrators and the results or in previous lab tests, although
    /// hand validation has not been done at this point.  Just remember, accuracy is questionable.
    /// The running result can be retrieved at any point by invoking the Area property.
    /// <para>
    /// This form of integration demonstrates some rounding error as the number of iterations
    /// becomes largenr.  On the order of 1000 or more steps will begin to show this rounding
    /// error in greater magnitude.  The error is negligible for typical applications and the
    /// number of steps required for accuracy.
    /// </para>
    /// </remarks>
    public void Step(double x1, double f1) {
      double dx = x1 - _x0;
      ComplexVal nextVal = ComplexVal.Polar(f1, _w * x1);

      // Due to limits, we yield no net change...
      if (dx == 0) {
        _f0ex0 = nextVal;
        return;
      }

      double parameter = _w * dx;

      ComplexVal iP = new ComplexVal(0, parameter);
      ComplexVal eP = ComplexVal.Polar(1, parameter);

      // Filon-style weights for a linear f times e^{iwx} over one interval: 1 + ip - e^{ip} and 1
      // - ip - e^{-ip}, with p = w dx.
      ComplexVal firstPart = _one + iP - eP;
      ComplexVal nextPart = _one - iP - ComplexVal.Conjugate(eP);
      // Dividing by w*w*dx gives the interval contribution; small w dx loses precision to
      // cancellation as in the exponential form.
      _area += (firstPart * _f0ex0 + nextPart * nextVal) / (_w * parameter);

      _x0 = x1;
      _f0ex0 = nextVal;
    }

    /// <summary>
    /// Gets the result of the integration to date. Remember that this will come in
    /// phase with the oscillatory integrand.  Frequently this might require that
    /// one of <math>i or -i</math> be multiplied in order to show the signed imaginary response correctly.
    /// </summary>
    /// <value>The current area approximation</value>
    public ComplexVal Area {
      get {
        return _area;
      }
    }
  }
  #endregion
}
