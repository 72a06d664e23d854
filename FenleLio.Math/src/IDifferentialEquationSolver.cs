using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// Solver for a differential equation.
    /// </summary>
    public interface IDifferentialEquationSolver : ISolver
    {
        /// <summary>
        /// Initializes the specified solver with the initial state vectors.
        /// </summary>
        /// <param name="initialStateVector">The initial state vector.</param>
        /// <param name="initialRateVector">Initial derivatives of the state.</param>
        void Initialize(IList<double> initialStateVector, IList<double> initialRateVector);
        /// <summary>
        /// Performs one integration step with the specified step size.
        /// </summary>
        /// <param name="stepSize">Step size of the next integration step.</param>
        void Step(double stepSize);
        /// <summary>
        /// Gets the associated system of equations associated with this solver.
        /// </summary>
        /// <value>The system of equations.</value>
        IDifferentialEquation SystemOfEquations
        {
            // Read-only here. Initialize above takes both state and rates, while
            // ISolver.Initialize takes the state only.
            get;
        }
        /// <summary>
        /// Event to call when the step size changes.
        /// </summary>
        event EventHandler<FenleLio.Math.StepSizeChangedEventArgs> StepSizeChanged;
        /// <summary>
        /// Event to call when the ODE object's state becomes inconsistent.
        /// </summary>
        event EventHandler InConsistentState;
    }
}
