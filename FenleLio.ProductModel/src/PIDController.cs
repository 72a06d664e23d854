using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;


namespace FenleLio.ProductModel
{
  /// <summary>
  /// This class provides a proportional-integral-derivative (PID) attitude control
  /// with the equation
  /// U(t) = Kp*P(t) + Ki*I(t) + Kd*D(t) where
  /// U(t)  is the commanded value applied to the control variables,
  /// Kp is the proportional gain,
  /// P(t) is the proportional error,
  /// Ki is the integral gain,
  /// I(t) is the integral error,
  /// Kd is the derivative gain,
  /// D(t) is the derivative error.
  /// </summary>
  public class PIDController : ControllerBase
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public PIDController()
    {
      // With all gains at zero the controller always returns the initial commanded value.
      _proportionalGain = 0;
      _integralGain = 0;
      _derivativeGain = 0;
      _maxIntegral = 0;
      _initialCommandedValue = 0;
    }

    /// <summary>
    /// Specify initial values.
    /// </summary>
    public PIDController(Guid guidOfTrackedStateVariable, IEnumerable<IControlVariable> controlVariables, double setPoint, double proportionalGain,
      double integralGain, double derivativeGain, double maxIntegral, double initialCommandedValue)
      : base(guidOfTrackedStateVariable, controlVariables, setPoint, false, false)
    {
      // Neither of the two flags passed to the base is changeable through this constructor.
      _proportionalGain = proportionalGain;
      _integralGain = integralGain;
      _derivativeGain = derivativeGain;
      _maxIntegral = maxIntegral;
      _initialCommandedValue = initialCommandedValue;
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="other">Source object for copy.</param>
    public PIDController(PIDController other)
      : base(other)
    {
      _proportionalGain = other.ProportionalGain;
      _integralGain = other.IntegralGain;
      _derivativeGain = other.DerivativeGain;
      _maxIntegral = other.MaxIntegral;
      _initialCommandedValue = other.InitialCommandedValue;
    }

    /// <summary>
    /// Get or set the limit on the maximum integral value. The integral value is 
    /// clipped to this value in the positive and negative directions.
    /// </summary>
    [TypeConverter(typeof(UnitConverter))]
    public virtual double MaxIntegral
    {
      get
      {
        return _maxIntegral;
      }
      set
      {
        // The clip is applied as plus or minus this value, so a negative value keeps the integral
        // wound out whenever its sign matches the error.
        _maxIntegral = value;
        this.RaiseNotifyPersistablePropertyChanged("MaxIntegral");
      }
    }

    /// <summary>
    /// Get or set the value of the magnable, unitless proportional gain associated with the error.
    /// </summary>
    [TypeConverter(typeof(UnitConverter))]
    public virtual double ProportionalGain
    {
      get
      {
        return _proportionalGain;
      }
      set
      {
        _proportionalGain = value;
        this.RaiseNotifyPersistablePropertyChanged("ProportionalGain");
      }
    }

    /// <summary>
    /// Get or set the value of the unitless integral gain associated with the error.
    /// </summary>
    [TypeConverter(typeof(UnitConverter))]
    public virtual double IntegralGain
    {
      get
      {
        return _integralGain;
      }
      set
      {
        _integralGain = value;
        this.RaiseNotifyPersistablePropertyChanged("IntegralGain");
      }
    }

    /// <summary>
    /// Get or set the value of the initial commanded value.
    /// </summary>
    [TypeConverter(typeof(UnitConverter))]
    public virtual double InitialCommandedValue
    {
      get
      {
        return _initialCommandedValue;
      }
      set
      {
        // The setter raises no change notification, unlike the gain setters.
        _initialCommandedValue = value;
      }
    }
    
    /// <summary>
    /// Get or set the value of the magnable, unitless derivative gain associated with the error
    /// derivative.
    /// </summary>
    public virtual double DerivativeGain
    {
      get
      {
        return _derivativeGain;
      }
      set
      {
        _derivativeGain = value;
        this.RaiseNotifyPersistablePropertyChanged("DerivativeGain");
      }
    }

    #region Serialization

    /// <summary>
    /// Initialize from simple-valued serialized data. Must be implemented by derived classes.
    /// </summary>
    /// <param name="reader">Stream from which the simple-valued members should be read.</param>
    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);
      double d;
      // Keys missing from the stream leave the current values unchanged.
      if (reader.ReadValue("maxIntegral", out d))
      {
        _maxIntegral = d;
      }
      if (reader.ReadValue("proportionalGain", out d))
      {
        _proportionalGain = d;
      }
      if (reader.ReadValue("integralGain", out d))
      {
        _integralGain = d;
      }
      if (reader.ReadValue("derivativeGain", out d))
      {
        _derivativeGain = d;
      }
      if (reader.ReadValue("initialCommandedValue", out d))
      {
        _initialCommandedValue = d;
      }
    }

    /// <summary>
    /// Serialize to output the simple-valued members of a persistable object.
    /// Implementers must call base.SerializeSimpleTypeMembers(writer) to ensure output of
    /// the simple-valued members of base classes.
    /// </summary>
    /// <param name="writer">Where the simple values will be written.</param>
    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      writer.WriteValue("maxIntegral", _maxIntegral);
      writer.WriteValue("proportionalGain", _proportionalGain);
      writer.WriteValue("integralGain", _integralGain);
      writer.WriteValue("derivativeGain", _derivativeGain);
      writer.WriteValue("initialCommandedValue", _initialCommandedValue);
    }
    #endregion

    #region ControllerBase

    /// <summary>
    /// Return the system of equations defined for a <see cref="PIDController"/>.
    /// </summary>
    /// <remarks>Because this is an actuator equation type, <see cref="HasDefinedObjective"/>
    /// will return <c>False</c>.
    /// </remarks>
    [Browsable(false)]
    public override ISystemOfEquations SystemOfEquations
    {
      get
      {
        // Each access builds a new equation set, which adds an integral-of-error state variable.
        return new PIDEquations(this);
      }
    }

    public override void Initialize(IState initialState)
    {
      base.Initialize(initialState);
      // The base is initialized before this type check, so a bad state is rejected only after the
      // base has run.
      var dynamicState = initialState as IDynamicState;
      if (dynamicState == null)
      {
       throw new ArgumentException("Initial state for PIDController must implement IDynamicState.");
      }
      foreach (var controlVariable in _controlVariables)
      {
        // Both the value and the command start at the same level, so the first step has no jump
        // from the initial offset.
        controlVariable.Value = _initialCommandedValue;
        controlVariable.CommandedValue = _initialCommandedValue;
      }
    }

    /// <summary>
    /// Get flag indicating that the object has a defined objective, or in other words
    /// has defined a set of structural constraints that must be satisified. Always returns
    /// False.
    /// </summary>
    public override bool HasDefinedObjective
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Get flag indicating whether the objective for the system of equations has been completed.
    /// </summary>
    public override bool ObjectiveCompleted
    {
      get
      {
        return _objectiveCompleted;
      }
    }

    /// <summary>
    /// Set the flag indicating whether <see cref="ObjectiveCompleted"/> returns
    /// True or False.
    /// </summary>
    /// <param name="value"></param>
    protected void SetObjectiveCompleted(bool value)
    {
      _objectiveCompleted = value;
    }

    #endregion
    #region PIDController

    /// <summary>
    /// Compute the new commanded value given the current state and the index of the equation
    /// belonging to this actuator command.
    /// </summary>
    /// <param name="state">The state that will be used to compute the new commanded value. The
    /// state is updated with new integral error values.</param>
    /// <param name="equationIndex">The index of the negative rate variable in the state associated with this state command.
    /// The equation index, which is the position within the negative rate state variable vector, is used to confirm that
    /// the equation index is associated with this commanded value.</param>
    /// <returns>The new commanded value, in the units of the state variable associated with
    /// the option index.</returns>
    public override double ComputeCommandedValue(IState state, int equationIndex)
    {
      var dynamicState = state as IDynamicState;
      if (dynamicState == null)
      {
        throw new ArgumentException("State parameter is required to implement IDynamicState");
      }
      double currentValue = 0;
      double currentRate = 0;
      IStateVariable currentStateVariable = null;
      IStateVariable currentRateVariable = null;
      if (Guid.Empty == _guidOfTrackedStateVariable)
      {
        throw new InvalidOperationException("Guid of tracked state variable not set in PIDController.");
      }
      var variableIndex = 0;
      // The index returned here is also used to pick the matching rate variable, so both lists
      // must share the same ordering.
      currentStateVariable = dynamicState.FindVariableByGuid(_guidOfTrackedStateVariable, out variableIndex) as IStateVariable;
      if (currentStateVariable == null || variableIndex < 0)
      {
        throw new InvalidOperationException("Could not retrieve tracked state variable in PIDController.");
      }
      currentRateVariable = dynamicState.RateVariables[variableIndex];
      if (currentRateVariable == null)
      {
        throw new InvalidOperationException("Could not retrieve tracked rate variable in PIDController.");
      }
      currentValue = ((IStateVariable)currentStateVariable).Value;
      currentRate = ((IStateVariable)currentRateVariable).Value;
      // The integral-of-error variable comes after the control variables in the equation's state.
      // This offset must match the order PIDEquations adds them.
      var index = equationIndex + _controlVariables.Count;

      // Compute the proportional error (difference between setpoint and current value).
      var error = (SetPoint - currentValue);
      // Angles on a bounded extent are wrapped into [-pi, pi], so a set point of 0.1 with current
      // 2*pi-0.1 gives an error of 0.2, not about -6.08.
      if (((IStateVariable)currentStateVariable).Descriptor.UnitsAttribute.DimensionName == DerivedDimension.Angle.ToString() 
        && ((IStateVariable)currentStateVariable).Descriptor.Extent != Extent1d.Open)
      {
        // Must follow the short path when a state variable unit is an angle.
        while (error > System.Math.PI)
        {
          error -= (2 * System.Math.PI);
        }
        while (error < -System.Math.PI)
        {
          error += (2 * System.Math.PI);
        }
      }

      // Calculating the derivative error is a little tricky, because we don't know for sure
      // that the tracked state variable is also a rate variable. Let's start by just assuming
      // that it is and use the negative value of the derivative as an estimate of the error derivative.
      var errorDerivative = -currentRate;

      // Apply the error to the integral error state variable.
      (dynamicState.RateVariables)[index].Value = error;

      // Enforce integral error state variable limits.
      var currentIntegralError = (dynamicState.StateVariables)[index].Value;
      // The integral is clamped only when the error would push it further out. An opposite-sign
      // error is free to unwind it. The rate is zeroed so integration stops at the limit.
      if (System.Math.Abs(currentIntegralError) > this.MaxIntegral && System.Math.Sign(error) == System.Math.Sign(currentIntegralError))
      {
        (dynamicState.StateVariables)[index].Value = MaxIntegral * System.Math.Sign(currentIntegralError);
        (dynamicState.RateVariables)[index].Value = 0;
      }

      // Calculate the commanded value.
      var proportionalCommand = this.ProportionalGain * error;
      // This uses the value read before clamping, so the command on the step that clips still
      // contains the over-limit integral.
      var integralCommand = this.IntegralGain * currentIntegralError;
      var derivativeCommand = this.DerivativeGain * errorDerivative;

      // The initial commanded value acts as a constant bias on top of the PID terms.
      return _initialCommandedValue + proportionalCommand + integralCommand + derivativeCommand;
    }

    #endregion

    #region Data members

    protected double _maxIntegral;
    protected double _proportionalGain;
    protected double _integralGain;
    protected double _derivativeGain;

    protected double _initialCommandedValue;

    #endregion
  }

  /// <summary>
  /// Class for managing sets of equations that are generated when a PID control is configured.
  /// </summary>
  public class PIDEquations : ActuatorEquation
  {
    // Default constructor for serialization
    protected PIDEquations()
    {
    }

    /// <summary>
    /// Generate the PID controller equations, which is an integral of error on top of
    /// the error.
    /// </summary>
    /// <param name="controller"></param>
    public PIDEquations(PIDController controller)
      : base(controller)
    {
      // The PID controller has an additional state variable for the integral of error.
      var stateVar = new StateVariable(new StateVariableDescriptor() 
        { 
          Name = "Integral of error in state variable with Guid " + controller.GuidOfTrackedStateVariable.ToString(), 
          DisplayName = "Integral of error in " + controller.TrackedStateVariableName 
        }, 0, true);
      ((State)this._state).AddStateVariable(stateVar);
    }
  }
}
