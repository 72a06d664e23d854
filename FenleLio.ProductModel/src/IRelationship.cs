namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a relationship describing a component embedded in a simulation with optional behavior.
    /// The component may or may not be active in the simulation process.
    /// </summary>
    public interface IRelationship
    {
        /// <summary>
        /// Gets the component.
        /// </summary>
        /// <value>
        /// The component.
        /// </value>
        IComponent Component { get; }

        /// <summary>
        /// Gets the behavior.
        /// </summary>
        /// <value>
        /// The behavior.
        /// </value>
        IBehavior? Behavior { get; }
    }
}
