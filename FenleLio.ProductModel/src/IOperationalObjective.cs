using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a means of mapping operational control objectives into the product concept.
    /// </summary>
    public interface IOperationalObjective: IPersistable
    {
        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <value>
        /// The target.
        /// </value>
        ObjectQualifier Target { get; }

        /// <summary>
        /// Gets the controller references associated with the <see cref="Target"/>.
        /// </summary>
        /// <value>
        /// The controllers.
        /// </value>
        IList<ObjectQualifier> Controllers { get; }
    }
}
