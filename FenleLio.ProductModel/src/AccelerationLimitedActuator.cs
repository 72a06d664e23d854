using System;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

using FenleLio.Framework;

using FenleLio.Math;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Summary description for AccelerationLimitedActuator.
  /// </summary>
  public class AccelerationLimitedActuator : VariableRateActuator
  {
    #region members
    private double _maxAccelerationAtMidpoint;
    private double _maxAccelerationAtLimit;
    private DifferentialEquationSolverType _solverType = DifferentialEquationSolverType.RungeKutta4;
    [NoAutoInitialize]
    private double _timeStepFactor = 4;
    #endregion

    #region constructor & copy constructor
    public AccelerationLimitedActuator()
    {
      _maxAccelerationAtMidpoint = 0;
      _maxAccelerationAtLimit = 0;
    }
    public AccelerationLimitedActuator(AccelerationLimitedActuator other) :
      base(other)
    {
      _maxAccelerationAtMidpoint = other._maxAccelerationAtMidpoint;
      _maxAccelerationAtLimit = other._maxAccelerationAtLimit;
      _solverType = other._solverType;
      SetTimeStepFactor();
    }
    /// <summary>
    /// Converting from a plain rate actuator seeds both acceleration limits with its maximum rate.
    /// The solver type keeps its field default of RungeKutta4.
    /// </summary>
    public AccelerationLimitedActuator(VariableRateActuator actuator) :
      base(actuator)
    {
      _maxAccelerationAtLimit = _maxAccelerationAtMidpoint = _maximumRate;
      SetTimeStepFactor();
    }
    #endregion

    #region private methods
    /// <summary>
    /// Maps the solver type to the number of sub-evaluations used to scale the predicted rate in
    /// Evaluate. An unlisted solver keeps whatever factor was set before.
    /// </summary>
    private void SetTimeStepFactor()
    {
      switch (_solverType)
      {
        default: // If we don't know the solver type, the caller is using it, and we'll take the most aggressive case
          return;
        case DifferentialEquationSolverType.Euler:
        case DifferentialEquationSolverType.ImprovedEuler:
        case DifferentialEquationSolverType.ImprovedEuler2:
          _timeStepFactor = 1.0;
          break;
        case DifferentialEquationSolverType.ModifiedEuler:
          _timeStepFactor = 2.0;
          break;
        case DifferentialEquationSolverType.RungeKutta4:
        case DifferentialEquationSolverType.ThirdOrderConsistent:
          _timeStepFactor = 4.0;
          break;
      }
    }
    #endregion

    #region public properties

    /// <summary>
    /// Property MaximumAccelerationAtMidpoint (double)
    /// Get or set the maximum acceleration at the midpoint of the actuator range
    /// </summary>
    [System.ComponentModel.Description("Get or set the maximum acceleration at the midpoint of the actuator range")]
    [DisplayName("Maximum Accelaration @ Midpoint")]
    public double MaximumAccelerationAtMidpoint
    {
      set
      {
        _maxAccelerationAtMidpoint = value;
        RaiseNotifyPersistablePropertyChanged("MaximumAccelerationAtMidpoint");
      }
      get
      {
        return _maxAccelerationAtMidpoint;
      }
    }
    /// <summary>
    /// Property MaximumAccelerationAtLimit (double)
    /// Get or set the maximum acceleration at the limit of the actuator range
    /// </summary>
    [System.ComponentModel.Description("Get or set the maximum acceleration at the limit of the actuator range")]
    [DisplayName("Maximum Acceleration @ Limit")]
    public double MaximumAccelerationAtLimit
    {
      set
      {
        _maxAccelerationAtLimit = value;
        RaiseNotifyPersistablePropertyChanged("MaximumAccelerationAtLimit");
      }
      get
      {
        return _maxAccelerationAtLimit;
      }
    }

    public DifferentialEquationSolverType SolverType
    {
      set
      {
        _solverType = value;
        SetTimeStepFactor();
        RaiseNotifyPersistablePropertyChanged("SolverType");
      }
      get
      {
        return _solverType;
      }
    }
    #endregion

    /// <summary>
    /// Quadratic blend across the valid extent, using norm = 0 at the midpoint and ±1 at either
    /// end. Example: with extent [0,10], midpoint limit 2 and end limit 6, a value of 7.5 gives
    /// norm 0.5 and a limit of 4*0.25+2 = 3. A zero Span divides by zero.
    /// </summary>
    private double EvaluateAccelerationLimit(double value)
    {
      double mid = 0.5 * (_validExtent.Min + _validExtent.Max);
      double norm = 2.0 * (value - mid) / _validExtent.Span;
      return (_maxAccelerationAtLimit - _maxAccelerationAtMidpoint) * norm * norm + _maxAccelerationAtMidpoint;
    }

    #region construction

    /// <summary>
    /// This constructor leaves the solver at RungeKutta4 and the step factor at 4, which agree with
    /// each other.
    /// </summary>
    public AccelerationLimitedActuator(double maxAccelerationAtMidpoint, double maxAccelerationAtLimit, 
                                    double maximumRate, double timeConstant, double minValue, double maxValue) :
      base(maximumRate, timeConstant, minValue, maxValue)
    {
      _maxAccelerationAtMidpoint = maxAccelerationAtMidpoint;
      _maxAccelerationAtLimit = maxAccelerationAtLimit;
    }

    #endregion

    #region IFenleLioPersistable Members
    /// <summary>
    /// Deserialize this object's simple type members
    /// </summary>
    /// <param name="reader"></param>
    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);
      if (reader.ReadValue("maxAccelerationAtMidpoint", out double doubleVal))
				_maxAccelerationAtMidpoint = doubleVal;
			if (reader.ReadValue("maxAccelerationAtLimit", out doubleVal))
				_maxAccelerationAtLimit = doubleVal;
      // The step factor is rederived whenever a solver type is read, because the factor itself is
      // never serialized.
      if (reader.ReadValue("solverType", out DifferentialEquationSolverType dest))
      {
        _solverType = dest;
        SetTimeStepFactor();
      }
    }
    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      writer.WriteValue("maxAccelerationAtMidpoint", _maxAccelerationAtMidpoint);
			writer.WriteValue("maxAccelerationAtLimit", _maxAccelerationAtLimit);
      writer.WriteValue("solverType", _solverType);
    }
    #endregion

    #region IVariableActuator Members

    /// <summary>
    /// The base rate target is turned into an acceleration demand, clamped to the
    /// position-dependent limit, and stepped forward. It is then scaled down so the body cannot
    /// coast past the end of the extent.
    /// </summary>
    public override double Evaluate(IControlVariable controlVariable, double controlVariableRate)
    {
      // Determine the desired control variable rate 
      double rateWt = (base.Evaluate(controlVariable, controlVariableRate) - controlVariableRate) / _timeConstant;
      // Ascertain the acceleration limit
      double accelerationLimit = EvaluateAccelerationLimit(controlVariable.Value);
      // Saturate the rate weight between acceleration limits
      double weightedSaturatedRateWt = System.Math.Min(System.Math.Abs(rateWt), accelerationLimit) * System.Math.Sign(rateWt);
      // Now compute the predicted rate of change
      // Based on the solver type, we must account for the time_constant to get the predicted acceleration,
      // then account for the timeStepFactor, and finally account for the fact that these equations 
      // are defined on the second time increment.
      double predictedRate = controlVariableRate + weightedSaturatedRateWt * _timeConstant / _timeStepFactor;
      // The direction in which we must go
      double directionalExtent = System.Math.Sign(predictedRate) == 1 ? 
                                   _validExtent.Max - controlVariable.Value : 
                                   controlVariable.Value - _validExtent.Min;
      // This is the time it would take to stop
      double timeTillStop = System.Math.Abs(predictedRate * _timeConstant);
      // If the time to stop is 0.0, simply return the predicted rate
      if (MathUtil.IsZero(timeTillStop))
        return predictedRate;
      // The magnitude of the acceleration/declaration would come to a stop at the limits of the variable
      double timeStopLimited = System.Math.Min(System.Math.Abs(directionalExtent / timeTillStop), 1.0);
      // limit the predicted rate be time-stop-limitation
      return timeStopLimited * predictedRate;
    }
    #endregion
  }
}
