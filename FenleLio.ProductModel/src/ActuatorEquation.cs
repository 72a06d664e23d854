using System;
using FenleLio.Math;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

using FenleLio.Framework;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Summary description for ActuatorEquation.
  /// </summary>
  public class ActuatorEquation : DifferentialEquation<DifferentialState>
  {
    /// <summary>
    /// This one is protected because the constructor requires an instance of ISystemOfEquations.
    /// At the point the base class constructor is reached, it has not yet finished executing,
    /// so its AddEquation() overridden method is not yet callable. Since that's how this
    /// method registers itself with its controller, it is necessary to call AddEquation()
    /// ourselves to do that.
    /// </summary>
    protected ActuatorEquation() { }

    #region construction and initialization
    /// <summary>
    /// One state variable is added per controller control variable, in the same order. Evaluate
    /// depends on that order, because state index = equationIndex + cvNdx.
    /// </summary>
    public ActuatorEquation(IController controller)
    {
      _controller = controller;
      foreach (IControlVariable controlVariable in controller.ControlVariables)
      {
        IControlVariable controlVariableCopy = new ControlVariable(controlVariable);
        _state.AddStateVariable(controlVariableCopy);
      }
    }
    #endregion


    #region public properties
    protected IController _controller;
    #endregion
    
    #region ISystemOfEquations Members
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
      // Each rate is written into the state's rate variables, so a state that is not dynamic is
      // rejected before any work is done.
      IDynamicState dynamicState = state as IDynamicState;
      if (dynamicState == null)
        throw new ArgumentException("ActuatorEquation.Evaluate() requires the state parameter to implement IDynamicState");
      bool success = true;

      // A single commanded value is computed and applied to every control variable of the
      // controller.
      double commandedValue = _controller.ComputeCommandedValue(state, equationIndex);

      try
      {
        // For each of our ControlVariables...
        for (int cvNdx = 0; cvNdx < _controller.ControlVariables.Count; ++cvNdx)
        {
          int rateVariableIndex = equationIndex + cvNdx;
          // Get a reference to the corresponding IControlVariable in the IState
          IControlVariable controlVariable = dynamicState.StateVariables[rateVariableIndex] as IControlVariable;
          // Get a reference to the corresponding RateVariable in the IState
          IStateVariable rateVariable = dynamicState.RateVariables[rateVariableIndex];

          // We set the commanded value of the control variable
          controlVariable.CommandedValue = commandedValue;
          // And determine the corresponding rate value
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
    /// <summary>
    /// ISystemOfEquations.CopyState
    /// Subclasses may override this method to provide a state appropriate for the
    /// kind of system of equations implemented by the subclass.
    /// </summary>
    /// <returns></returns>
    public override IState CopyState()
    {
      return new DifferentialState(_state);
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
        _controller = deserializedController as IController;
      }
    }
    #endregion

  }
}
