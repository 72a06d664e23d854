using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a data collection and reporting service for a simulation.
    /// </summary>
    public interface ISimulationDataService : IDataService
    {
        /// <summary>
        /// Initializes the Data Service framework up via the specified simulation.s
        /// </summary>
        /// <param name="sim">The simulation.</param>
        /// <returns>A flag indicating whether initialization was succesful.</returns>
        bool Initialize(ISimulation sim);

        /// <summary>
        /// Called before a simulation step.
        /// </summary>
        void PreStep();

        /// <summary>
        /// Deallocates any allocated variables.
        /// </summary>
        void Cleanup();
    }
}
