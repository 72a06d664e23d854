using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Interface that supports a very basic controller that is used only in converging a state in which a
  /// specified state variable reaches a given set point.
  /// </summary>
  [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
  public interface IController : IPersistable, IPersistableEvents
  {
    /// <summary>
    /// Gets or sets the Guid pointing to the systems of equation variable that this control will track (e.g, drive towards
    /// the set point).  The <see cref="IVariable.Owner"/> should be the <see cref="SystemOfEquations"/> object.
    /// </summary>
    /// <value>The guid of state var feedback.</value>
    Guid GuidOfTrackedStateVariable
    {
      // Identifies the tracked variable by Guid; its owner must be the SystemOfEquations.
      get; set;
    }

    /// <summary>
    /// Gets or sets the set point for this instance's control.
    /// </summary>
    /// <value>The set point.</value>
    double SetPoint
    {
      // The target that the tracked variable is driven towards.
      get; set;
    }

    /// <summary>
    /// Gets the system of equations evaluated by this instance and expressed as non-default parameter
    /// state variables.
    /// </summary>
    /// <value>The system of equations.</value>
    ISystemOfEquations SystemOfEquations
    {
      // Variables appear here as non-default parameter state variables.
      get;
    }

    /// <summary>
    /// Gets the control variables for which this instance seeks to drive its set point.
    /// </summary>
    /// <value>The control variables.</value>
    IList<IControlVariable> ControlVariables
    {
      // Changed through AddControlVariable and RemoveControlVariable.
      get;
    }

    /// <summary>
    /// Adds a control variable for which to drive to the set point.
    /// </summary>
    /// <param name="controlVariable">The control variable.</param>
    void AddControlVariable(IControlVariable controlVariable);

    /// <summary>
    /// Removes the specified control variable for which to drive to the set point.
    /// </summary>
    /// <param name="controlVariable">The control variable.</param>
    /// <returns>True if this instance removed the control variable from its collection.</returns>
    bool RemoveControlVariable(IControlVariable controlVariable);

    /// <summary>
    /// Initializes this instance with the specified initial state as modified by a previous forward pass.
    /// </summary>
    /// <param name="initialState">The initial state.</param>
    void Initialize(FenleLio.Math.IState initialState);

    /// <summary>
    /// Computes the commanded value of a control variable corresponding to the equation the specified index.
    /// </summary>
    /// <param name="state">The state.</param>
    /// <param name="equationIndex">Index of the equation.</param>
    /// <returns>The commanded value to the control variable.</returns>
    double ComputeCommandedValue(FenleLio.Math.IState state, int equationIndex);

    /// <summary>
    /// Gets a value indicating whether this instance has a defined objective.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance has defined objective; otherwise, <c>false</c>.
    /// </value>
    bool HasDefinedObjective { get;}

    /// <summary>
    /// Gets a value indicating whether this instance's objective has been completed.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if objective completed; otherwise, <c>false</c>.
    /// </value>
    bool ObjectiveCompleted { get;}
  }
}
