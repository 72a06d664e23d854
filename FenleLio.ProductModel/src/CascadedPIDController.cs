using System;
using System.Collections.Generic;
using FenleLio.Math;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

using FenleLio.Framework;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Class CascadedPIDController.
  /// This implements a PIDController as a wrapper around the underlying
  /// PIDController class, which is the actual PID controller. What makes this a cascaded
  /// controller is its trick of using the output of the outer PID controller as
  /// the setpoint of the inner controller. Having no gains associated with the sets
  /// point enables us to get around the negative rate problem that we would otherwise 
  /// run into with derivative control.
  /// </summary>
  [System.ComponentModel.TypeConverter(typeof(SortedGlobalizedObjectConverter))]
  public class CascadedPIDController : ControllerBase, IController
  {
    /// <summary>
    /// Data member PIDController _outerController (readonly)
    /// This will control the setpoint of the inner PIDController
    /// </summary>
    protected PIDController _outerController;
    /// <summary>
    /// Data member PIDController _innerController (readonly)
    /// </summary>
    protected PIDController _innerController;
    #region constructors & copy constructors (proper & IPersistable)

    public CascadedPIDController()
    {
      _outerController = new PIDController();
      _innerController = new PIDController();
    }
    #endregion 
    /// <summary>
    /// Builds two PID stages. The outer stage tracks the outer variable and outputs a set point
    /// variable. The inner stage drives the given control variables towards that set point.
    /// </summary>
    public CascadedPIDController(ISystemOfEquations parentSystemOfEquations, Guid outerGuidOfTrackedStateVariable, double outerSetPoint,
      double outerKp, double outerKi, double outerKd, double outerMaxI, double outerInitialCommandedValue,
      Guid innerGuidOfTrackedStateVariable, double innerKp, double innerKi, double innerKd, double innerMaxI, double innerInitialCommandedValue,
      IEnumerable<IControlVariable> controlVariables)
    {
      IDifferentialEquation parentAsDifferentialEquation = parentSystemOfEquations as IDifferentialEquation;
      if (parentAsDifferentialEquation == null)
        throw new ArgumentException("Could not cast 'parentSystemOfEquations' to an IDifferentialEquation");
      //  Get the descriptor for the outer PID controller's "set point state variable. This guy will manifest as a control 
      //  variable whose set point drives the inner control system. The control variable will be the user.
      IVariable innerSetPointVariable = parentSystemOfEquations.CopyState().FindVariableByGuid(innerGuidOfTrackedStateVariable, out int _);
      IStateVariableDescriptor outerSetPointSVD;
      if (innerSetPointVariable == null)
        outerSetPointSVD = new StateVariableDescriptor(); // unnamed, unitless
      else
        outerSetPointSVD = innerSetPointVariable.Descriptor.Clone() as IStateVariableDescriptor;
      // No separator is added, so the name reads like "Pitchas Set Point".
      outerSetPointSVD.Name += "as Set Point";
      IExtent1d extent = outerSetPointSVD.Extent;
      // The set point follows its command instantly, limited only to the copied extent, so the
      // outer output is not rate-limited a second time.
      var outerSetPointControlVariable = new ControlVariable(outerSetPointSVD,
                                                        outerInitialCommandedValue, true, outerInitialCommandedValue, 
                                                        new InstantaneousActuator(extent.Min, extent.Max)); // Don't use a variable actuator here

      // Create the outer controller 
      _outerController = new PIDController(outerGuidOfTrackedStateVariable, new IControlVariable[] { outerSetPointControlVariable },
                                           outerSetPoint, outerKp, outerKi, outerKd, outerMaxI, outerInitialCommandedValue);
      // Create the inner controller
      _innerController = new PIDController(innerGuidOfTrackedStateVariable, controlVariables,
                                          outerSetPointControlVariable.Value, innerKp, innerKi, innerKd, innerMaxI, innerInitialCommandedValue);
      
      // The cascaded controller reports the outer stage's tracked variable as its own.
      _guidOfTrackedStateVariable = _outerController.GuidOfTrackedStateVariable;
      _trackedStateVariableName = _outerController.TrackedStateVariableName;
    }

    public override double SetPoint
    {
      get
      {
        return _outerController.SetPoint;
      }
      set
      {
        _outerController.SetPoint = value;
      }
    }

    public override void AddControlVariable(IControlVariable controlVariable)
    {
      _innerController.AddControlVariable(controlVariable);
    }
    /// <summary>
    /// IController.ControlVariables (override for cascaded PID controller)
    /// </summary>
    public override IList<IControlVariable> ControlVariables
    {
      get
      {
        // Outer and inner control variables are appended to the list the base returns. Whether
        // this mutates shared storage depends on the base, so repeated reads may grow the list.
        IList<IControlVariable> allCV = base.ControlVariables;
        foreach (IControlVariable controlVariable in _outerController.ControlVariables)
          allCV.Add(controlVariable);
        foreach (IControlVariable controlVariable in _innerController.ControlVariables)
          allCV.Add(controlVariable);
        return allCV;
      }
    }

    #region IController Members

    /// <summary>
    /// IController.SystemOfEquations
    /// Gets the system of equations associated with the controller.
    /// This controller returns an instance of CascadedPIDEquations.
    /// </summary>
    override public ISystemOfEquations SystemOfEquations
    {
      get
      {
        // Each read builds a new equations object, so values held by an earlier instance are not
        // shared with the next one.
        return new CascadedPIDEquations(this);
      }
    }
    #endregion
    /// <summary>
    /// Property OuterPIDController (PIDController) (readonly)
    /// This is the outer controller, which adjusts the setpoint of the inner
    /// controller in order to get the currently observed variables to
    /// track the setpoint. This is the variable that would be the outer controller's
    /// "Set Point" control variable, the sole control variable.
    /// </summary>
    public PIDController OuterPIDController { get { return _outerController; } }
    /// <summary>
    /// Property InnerPIDController (PIDController) (readonly)
    /// This controller controls all of the control variables associated with this
    /// cascaded PID controller. It has the property that its setpoint is driven by
    /// the outer controller, OuterPIDController, and will most likely behave as a proportional
    /// controller with very tight control. 
    /// </summary>
    public PIDController InnerPIDController { get { return _innerController; } }

    #region IController Members

    public override void Initialize(IState initialState)
    {
      _outerController.Initialize(initialState);
      _innerController.Initialize(initialState);
    }

    /// <summary>
    /// The outer stage must run first, because its output becomes the inner set point. The inner
    /// stage's state rows start after the outer stage's equation count.
    /// </summary>
    public override double ComputeCommandedValue(IState state, int equationIndex)
    {
      _innerController.SetPoint = _outerController.ComputeCommandedValue(state, equationIndex);
      return _innerController.ComputeCommandedValue(state, equationIndex + _outerController.SystemOfEquations.Count);
    }
    #endregion


    #region IFenleLioSerializable Overrides
    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);
      reader.ReadSerializableInstance("OuterPIDController", _outerController);
      reader.ReadSerializableInstance("InnerPIDController", _innerController);
    }

    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);
      writer.WriteSerializableInstance("OuterPIDController", _outerController);
      writer.WriteSerializableInstance("InnerPIDController", _innerController);
    }
    #endregion
    
  }
}
