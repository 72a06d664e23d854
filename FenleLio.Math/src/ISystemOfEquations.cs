using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
  /// <summary>
  /// An interface for objects that contain systems of equations.
  /// </summary>
  public interface ISystemOfEquations
  {
    /// <summary>
    /// The descriptor for the state (i.e. the variables on which the system of equations depends).
    /// </summary>
    IRecordDescriptor StateDescriptor { get; }

    /// <summary>
    /// The current state vector.
    /// </summary>
    IList<double> StateVector { get; }

    /// <summary>
    /// An array whose size is equal to the number of functions in the system.
    /// The value for each element, defaults to false, and is set to true the first
    /// time the function equation is evaluated. If IsComputed[i] is false, and
    /// the CurrentSolver attempts to evaluate the i-th equation, then the
    /// i-th equation is evaluated rather than the stored value in FunctionValues[i].
    /// </summary>
    IList<bool> IsComputed { get; set; }

    /// <summary>
    /// This method initializes the computed function values.
    /// </summary>
    /// <param name="initialStateVector">The initial solver vector.</param>
    void Initialize(IList<double> initialStateVector);

    /// <summary>
    /// This recalculates the function values, and sets IsEvaluated[i]
    /// to true for all functions in the system.
    /// </summary>
    /// <param name="stateVector">The solver vector.</param>
    void Update(IList<double> stateVector);

    /// <summary>
    /// Update the functional values for the provided IState.
    /// </summary>
    /// <param name="state">The IState for which we are updating the values of the equations.</param>
    void Update(IState state);

    /// <summary>
    /// The number of equations in the system.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// This method updates the value of the function to be solved
    /// for the given setting of the solver parameter vector.
    /// </summary>
    /// <param name="stateVector">The current solver vector.</param>
    /// <remarks>
    /// This method is responsible for setting IsComputed[index] to true.
    /// </remarks>
    bool Evaluate(IList<double> stateVector);

    /// <summary>
    /// This method updates the value of the specified equation for the state
    /// that is passed in.
    /// </summary>
    /// <param name="state">The IState.</param>
    /// <param name="equationIndex">The equation that will be evaluated.</param>
    /// <returns>Returns true if the evaluated value is valid, and false otherwise.</returns>
    bool Evaluate(IState state, int equationIndex);

    /// <summary>
    /// The solver for this system of equations.
    /// </summary>
    ISolver Solver { get; }

    /// <summary>
    /// The type of equation solver used to solve this system of equations.
    /// </summary>
    DifferentialEquationSolverType SolverType { get; set; }

    /// <summary>
    /// This method adds the equations contained in addedEquations, to this system of equations.
    /// </summary>
    /// <param name="addedEquation">The system of equations to added to this one.</param>
    /// <returns>The index of the first equation added.</returns>
    int AddEquation(ISystemOfEquations addedEquation);

    /// <summary>
    /// This method sets the child ISystemOfEquations at equationIndex, with the provided ISystemOfEquations.
    /// </summary>
    /// <param name="equationIndex">The index at which to override the current child system of equations.</param>
    /// <param name="overridenEquation">The new ISystemOfEquations.</param>
    /// <remarks>
    /// This operation may be prohibited if the number of free variables does not match.
    /// </remarks>
    void OverrideEquation(int equationIndex, ISystemOfEquations overridenEquation);

    /// <summary>
    /// Copy the state of this system of equations. So that new system of equations may be created later,
    /// with the saved state.
    /// </summary>
    /// <returns>The current state of the system of equations.</returns>
    IState CopyState();
  }
}
