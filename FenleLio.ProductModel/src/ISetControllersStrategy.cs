using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a strategy for specifying the controllers for the body.
    /// </summary>
    public interface ISetControllersStrategy
    {
        /// <summary>
        /// Creates the controllers.
        /// </summary>
        /// <param name="simulationView">The simulation view.</param>
        /// <param name="ItemIndex">Index of the item.</param>
        /// <returns>
        /// A list of controllers.
        /// </returns>
        /// <remarks>This must result in a fresh copy that is not shared with other simulations.</remarks>
        IEnumerable<IController> CreateControllers(ISimulationView simulationView, int ItemIndex);
    }
}
