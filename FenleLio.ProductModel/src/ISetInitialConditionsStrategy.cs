using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a strategy for specifying the initial conditions for a body.
    /// </summary>
    public interface ISetInitialConditionsStrategy
    {
        /// <summary>
        /// Creates the initial conditions.
        /// </summary>
        /// <param name="simulationView">The simulation view.</param>
        /// <param name="ItemIndex">Index of the item.</param>
        /// <returns>
        /// A state to be used as the initial conditions such that the dynamics can be accurately predicted.
        /// </returns>
        /// <remarks>Must result in a fresh copy that is not shared with other simulations.</remarks>
        IState CreateInitialConditions(ISimulationView simulationView, int ItemIndex);
    }
}
