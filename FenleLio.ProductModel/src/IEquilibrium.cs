using FenleLio.Framework;

namespace FenleLio.ProductModel;

/// <summary>
/// Records the state and parameters of an equilibrium state of a simulation.
/// </summary>
public interface IEquilibrium
{
    /// <summary>
    /// Gets a collection of named elements (parameters and independent variables).
    /// </summary>
    /// <value>
    /// The parameters (with independent variables at the back of the collection).
    /// </value>
    FenleLio.Framework.IReadOnlyDictionary<string, IElement> Elements { get; }

    /// <summary>
    /// Gets the <see cref="IElement"/> with the specified name.
    /// </summary>
    /// <value>
    /// The <see cref="IElement"/>.
    /// </value>
    /// <param name="name">The name.</param>
    /// <returns>The element with the given name.</returns>
    IElement this[string name]
    {
        // Lookup by name into Elements; which parameters and independent variables it holds is
        // fixed by the implementation.
        get;
    }
}
