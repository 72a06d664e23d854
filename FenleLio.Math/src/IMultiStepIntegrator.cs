using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// Used to integrate a multi-step method.
    /// </summary>
    public interface IMultiStepIntegrator
    {
        /// <summary>
        /// Resets the integrator.
        /// </summary>
        void Reset();
        /// <summary>
        /// Initializes the specified integrator.
        /// </summary>
        /// <param name="state">The state to initialize.</param>
        /// <param name="rate">The rate to initialize.</param>
        /// <param name="step">The step size.</param>
        void Initialize(IList<double> state, IList<double> rate, double step);
        /// <summary>
        /// Integrates one step with the specified state variable.
        /// </summary>
        /// <param name="state">The state variable to integrate.</param>
        /// <param name="rate">The rate at which to integrate.</param>
        /// <param name="step">The step size.</param>
        /// <returns>The integrated state.</returns>
        IList<double> Step(IList<double> state, IList<double> rate, double step);
    }
}
