using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents an attributed persistable view memento bound to it's owning simulation view.
    /// </summary>
    /// <typeparam name="TBody">The type of the body.</typeparam>
    /// <remarks>
    /// This type is required in terms of its <see cref="BodyConcept"/> property for augmentation of
    /// rigid body simulation and environment actions.
    /// </remarks>
    public interface ISimulationViewMemento<out TBody> : ISimulationViewMemento
        where TBody : IConcept
    {
        /// <summary>
        /// Gets the body concept.
        /// </summary>
        /// <value>
        /// The body concepts.
        /// </value>
        new TBody BodyConcept { get; }
    }
}
