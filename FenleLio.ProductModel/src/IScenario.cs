using FenleLio.Framework;
using FenleLio.Math;

using System.ComponentModel;

namespace FenleLio.ProductModel;

/// <summary>
/// Represents a scenario that splits an evaluation into discrete components.
/// </summary>
public interface IScenario : IReferenceable, INotifyPropertyChanged
{
    /// <summary>
    /// Gets the common body concept type to be instanced.
    /// </summary>
    /// <value>
    /// Type of the concept.
    /// </value>
    Type ConceptType { get; }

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
            ISimulationView simulationView,
            IEnumerable<KeyValuePair<string, IEnvironment>> environments,
            Type? rigidBodyType = null);
}

/// <summary>
/// Represents a scenario that splits an evaluation into discrete components.
/// </summary>
public interface IScenario2 : IReferenceable, INotifyPropertyChanged
{
    /// <summary>
    /// Gets the common body concept type to be instanced.
    /// </summary>
    /// <value>
    /// Type of the concept.
    /// </value>
    Type ConceptType { get; }

    /// <summary>
    /// Gets or sets the set initial conditions strategy.
    /// </summary>
    /// <value>
    /// The set initial conditions strategy.
    /// </value>
    ISetInitialConditionsStrategy SetInitialConditionsStrategy { get; set; }

    /// <summary>
    /// Gets or sets the set controllers strategy.
    /// </summary>
    /// <value>
    /// The set controllers strategy.
    /// </value>
    ISetControllersStrategy SetControllersStrategy { get; set; }

    /// <summary>
    /// Gets or sets the set force models strategy.
    /// </summary>
    /// <value>
    /// The set force models strategy.
    /// </value>
    ISetForceModelsStrategy SetForceModelsStrategy { get; set; }

    /// <summary>
    /// Creates a set of <see cref="IRigidBody"/> for the purpose of defining the set of controllers and force models.
    /// </summary>
    /// <param name="context">The context to which the rigid bodies will be added.</param>
    /// <param name="simulationView">The view of current simulation sets.</param>
    /// <param name="controllerStrategy">The controller strategy. Provides for execution well in advance of actual simulation duration start.</param>
    /// <param name="forceModelStategy">The force model stategy. Provides for execution well in advance of actual simulation duration start.</param>
    /// <param name="initialConditionsStrategy">The initial conditions strategy. Provides for execution well in advance of actual simulation duration start.</param>
    /// <returns></returns>
    IEnumerable<IRigidBody> CreateRigidBodies(
        IContext context,
        ISimulationView simulationView,
        ISetControllersStrategy controllerStrategy,
        ISetForceModelsStrategy forceModelStategy,
        ISetInitialConditionsStrategy initialConditionsStrategy);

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
        CreateSimulations(IContext context, ISimulationView simulationView,
                          IEnumerable<KeyValuePair<string, IEnvironment>> environments, Type? rigidBodyType = null);
}
