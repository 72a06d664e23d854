namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a strategy for creating a force model mediator <see cref="IForceModelMediator" />.
    /// </summary>
    public interface ISetForceModelsStrategy
    {
        /// <summary>
        /// Creates the force model mediator.
        /// </summary>
        /// <param name="simulationView">The simulation view.</param>
        /// <param name="ItemIndex">Index of the item.</param>
        /// <returns></returns>
        /// <remarks>Must result in a fresh copy that is not shared with other simulations.</remarks>
        IForceModelMediator CreateForceModelMediator(ISimulationView simulationView, int ItemIndex);
    }
}
