/*
 * Applies one chosen differential-equation solver type to every rigid body of each selected
 * simulation. The simulations argument is registered first, so prompting starts there. Execute
 * then walks each simulation's bodies and writes the solver type into each body's system of
 * equations.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Client;
using FenleLio.Math;
using FenleLio.ProductModel;
using FenleLio.ProductModel.Client;

namespace FenleLio.ProductModel.Client
{
  /// <summary>
  /// Command to call the simulations to change solver types
  /// </summary>
  public class ChangeSolverTypeCommand : CommandBase
  {
    LeafTaxonCollectionCommandArgument<IDynamicSimulation> _simulationsArg;
    EnumCommandArgument<DifferentialEquationSolverType> _solverTypeArg;

    /// <summary>
    /// Constructor.
    /// </summary>
    public ChangeSolverTypeCommand()
    {
      // The default is an empty list, so no simulation is preselected.
      _simulationsArg = new LeafTaxonCollectionCommandArgument<IDynamicSimulation>("Simulations",
        "Select the Simulations", new List<ILeafTaxon>());

      _solverTypeArg = new EnumCommandArgument<DifferentialEquationSolverType>("Solver Type",
        "Select the solver type to apply to each simulation.",
        DifferentialEquationSolverType.NumericalOde4);

      this.AddArgumentRange(new ICommandArgument[] { _simulationsArg, _solverTypeArg });
      _currentArgumentIndex = 0;
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <returns></returns>
    public override object Execute()
    {
      if (!IsInitialized)
        throw new InvalidOperationException("Cannot execute an uninitialized command.");

      // With no simulations selected, both loops do nothing and the command still returns null.
      foreach (ILeafTaxon leafTaxon in _simulationsArg.Values)
      {
        // Leaves whose data is not a dynamic simulation are skipped without raising an error.
        IDynamicSimulation simulation = leafTaxon.Data as IDynamicSimulation;
        if (simulation != null)
        {
          foreach (IRigidBody body in simulation.Bodies)
          {
            body.SystemOfEquations.SolverType = _solverTypeArg.Value;
          }
        }
      }

      return null;
    }
  }
}
