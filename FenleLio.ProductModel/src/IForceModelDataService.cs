using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a data collection and reporting service for a <see cref="V:IForceModel" />.
    /// </summary>
    public interface IForceModelDataService : IDataService
    {
        /// <summary>
        /// Initializes the Data Service framework up via <see cref="T:ForceModelMediator" />.
        /// </summary>
        /// <param name="body">The body.</param>
        /// <returns>A flag indicating whether initialization was succesful.</returns>
        bool Initialize(IRigidBody body);

        /// <summary>
        /// Deallocates any allocated variables.
        /// </summary>
        void Cleanup();

        /// <summary>
        /// Evaluate a data service at the given state.
        /// </summary>
        /// <param name="state">The given state.</param>
        void Evaluate(IStaticState state);
    }
}
