using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel;

/// <summary>
/// Represents a scenario that splits an evaluation into discrete components.
/// </summary>
/// <typeparam name="TConcept">The type of the concept.</typeparam>
public interface IScenario<TConcept> : IScenario where TConcept : IConcept
{
    /// <summary>
    /// Creates simulations for a given rigid body type.
    /// </summary>
    /// <param name="context">The context to which the simulations will be added.</param>
    /// <param name="simulationView">The view of current simulation sets.</param>
    /// <param name="environments">The environments to instance.</param>
    /// <param name="rigidBodyType">Type of the rigid body.</param>
    /// <returns>
    /// Simulations defined by the given view.
    /// </returns>
    IEnumerable<KeyValuePair<string, ISimulation>>
        CreateSimulations(
            IContext context,
            ISimulationView<TConcept> simulationView,
            IEnumerable<KeyValuePair<string, IEnvironment>> environments,
            Type? rigidBodyType = null);
}
