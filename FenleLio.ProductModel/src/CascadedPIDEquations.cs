using System;
using FenleLio.Math;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

using FenleLio.Framework;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Summary description for PIDEquations.
  /// </summary>
  public class CascadedPIDEquations : DifferentialEquation<DifferentialState>
  {
    private CascadedPIDController _controller;

    /// <summary>
    /// This one is protected because the constructor requires an instance of ISystemOfEquations.
    /// At the point the base class constructor is reached, it has not yet finished executing,
    /// so its AddEquation() overridden method is not yet callable. Since that's how this
    /// method registers itself with its controller, it is necessary to call AddEquation()
    /// ourselves to do that.
    /// </summary>
    protected CascadedPIDEquations() { }

    #region construction and initialization


    /// <summary>
    /// State layout: the inner set point variable comes first, then every controller control
    /// variable, then the outer and inner error integrals. Evaluate's +1 offset depends on this
    /// order.
    /// </summary>
    public CascadedPIDEquations(CascadedPIDController controller)
    {
      _controller = controller;
      var ControlVariables = new ControlVariable(new StateVariableDescriptor("Inner PID Set Point", Extent1d.Open, null, null), 
                                              controller.OuterPIDController.InitialCommandedValue, true,
                                              controller.OuterPIDController.InitialCommandedValue, new InstantaneousActuator());
      var ControlVariablesSVD = ControlVariables.Descriptor;
      // The descriptor's guid is appended so that set point variables from several cascades get
      // distinct names.
      ControlVariablesSVD.Name += " - " + Globalization.ToStringGlobalized(ControlVariables.Descriptor.Guid);
      _state.AddStateVariable(ControlVariables);
      foreach (IControlVariable controlVariable in controller.ControlVariables)
      {
        _state.AddStateVariable(controlVariable);
      }
      StateVariable integralOfError = new StateVariable(new StateVariableDescriptor()
      {
        Name = "Integral of error in state variable with Guid " + controller.OuterPIDController.GuidOfTrackedStateVariable.ToString(),
        DisplayName = "Integral of error in " + controller.OuterPIDController.TrackedStateVariableName
      }, 0, true);
      _state.AddStateVariable(integralOfError);
      integralOfError = new StateVariable(new StateVariableDescriptor()
      {
        Name = "Integral of error in state variable with Guid " + controller.InnerPIDController.GuidOfTrackedStateVariable.ToString(),
        DisplayName = "Integral of error in " + controller.InnerPIDController.TrackedStateVariableName
      }, 0, true);
      _state.AddStateVariable(integralOfError);
    }
    #endregion

    #region ISystemOfEquations Members
    /// <summary>
    /// ISystemOfEquations.CopyState (new)
    /// We override the CopyState method on the base to provide an instance of a DifferentialState 
    /// from the state that we store. Upon call, the base class calls 
    /// this method and gets a copy of the state.
    /// </summary>
    /// <returns>An instance of a DifferentialState.</returns>
    public override IState CopyState()
    {
      return new DifferentialState(_state);
    }



    /// <summary>
    /// ISystemOfEquations.EvaluateState
    /// Given an IState with multiple initial conditions, e.g. a User Pitch equation
    /// might have both CommandedPitch and CommandedUserPitch initial conditions, evaluate the
    /// equn at the specified state.
    /// </summary>
    /// <param name="state">A state containing at least the equation's required initial conditions</param>
    /// <returns></returns>
    public override bool Evaluate(IState state, int equationIndex)
    {
      // The rates of a non-dynamic state cannot be written, so such a state is rejected.
      IDynamicState dynamicState = state as IDynamicState;
      if (dynamicState == null)
        throw new ArgumentException("CascadedPIDEquations.Evaluate() requires the state parameter to implement IDynamicState");
      bool success = true;
      // This call updates the inner controller's set point as a side effect before it returns the
      // inner command.
      double commandedValue = _controller.ComputeCommandedValue(state, equationIndex);

      try
      {
        // +1 in this one to account for the initial conditions 
        for (int cvNdx = 0; cvNdx < _controller.ControlVariables.Count; ++cvNdx)
        {
          // Skip the leading set point variable. The loop count includes the outer set point
          // control variable as well, so the last index reaches into the integral rows.
          int rateVariableIndex = equationIndex + 1 + cvNdx;
          // Get a reference to the corresponding IControlVariable in the IState
          IControlVariable controlVariable = dynamicState.StateVariables[rateVariableIndex] as IControlVariable;
          // Get a reference to the corresponding RateVariable in the IState
          IStateVariable rateVariable = dynamicState.RateVariables[rateVariableIndex];

          controlVariable.CommandedValue = commandedValue;
          dynamicState.RateVariables[rateVariableIndex].Value =
            controlVariable.Actuator.Evaluate(controlVariable, rateVariable.Value);
        }
      }
      catch
      {
        success = false;
      }
      return success;
    }
    #endregion
    #region IFenleLioSerializable Overrides
    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);
      writer.WriteSerializableInstance("Controller", _controller);
    }

    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);
      if (reader.ReadAndCreateInstance("Controller", out IFenleLioSerializable deserializedController))
      {
        _controller = deserializedController as CascadedPIDController;
      }
    }
    #endregion
  }
}
