using FenleLio.Framework;

namespace FenleLio.ProductModel;

/// <summary>
/// Represents the environment modeled by a force model or controller.
/// </summary>
public interface IEnvironment : IEntity, IReferenceable
{
    /// <summary>
    /// Initializes the environment with the given list of <see cref="IEnvironment"/> objects.
    /// </summary>
    /// <param name="environments">The list of environments to which this instance is initialized.</param>
    /// <returns>A flag indicating whether initialization was successful.</returns>
    bool Initialize(IEnumerable<IEnvironment> environments);

    /// <summary>
    /// Evaluates the elements of this environment at the given state.
    /// </summary>
    /// <param name="state">The state.</param>
    /// <returns>A flag indicating whether the environment could be evaluated at the given state.</returns>
    bool Evaluate(IEnvironmentState state);
}
