using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines a scenario involving a ship in a collection.
    /// </summary>
    public interface IDynamicShipScenario : IScenario<IShipConcept>
    {
        #region Public Properties

        /// <summary>
        /// State of the ship at the start of the simulation.
        /// </summary>
        IDynamicState InitialState { get; set; }

        ISixDOFMotionConstraints MotionConstraint { get; }

        /// <summary>
        /// Selects which degrees of freedom MotionConstraint leaves free.
        /// </summary>
        MotionConstraintType MotionConstraintType { get; set; }

        /// <summary>
        /// Gets or sets the time at which to apply orders to ships.
        /// </summary>
        double InitiateManeuverTime { get; set; }

        /// <summary>
        /// Number of times the scenario is run, such as for repeated random sea realisations.
        /// </summary>
        int NumberRepeats { get; set; }

        /// <summary>
        /// Chooses the integrator used to advance the equations of motion.
        /// </summary>
        DifferentialEquationSolverType SolverType { get; set; }

        #endregion Public Properties
    }
}
