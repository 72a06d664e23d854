using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents an attributed persistable view memento bound to it's owning simulation view.
    /// </summary>
    /// <remarks>
    /// This type is required in terms of its <see cref="BodyConcept"/> property for augmentation of
    /// rigid body simulation and environment actions.
    /// </remarks>
    public interface ISimulationViewMemento : IAttributedPersistable
    {
        /// <summary>
        /// Setter only.  Attaches this memento to it's owning view object.
        /// </summary>
        ISimulationView OwningView { set; }

        /// <summary>
        /// Gets the body concept.
        /// </summary>
        /// <value>
        /// The body concepts.
        /// </value>
        IConcept BodyConcept { get; }

        /// <summary>
        /// Gets the force model configuration.
        /// </summary>
        /// <value>
        /// The force model configuration.
        /// </value>
        ForceModelConfiguration ForceModelConfiguration { get; }
    }
}
