using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a policy for applying various elements of uncertainty (qua design margins) for concept analysis.
    /// </summary>
    public interface IMarginPolicy : IEntity
    {
        /// <summary>
        /// Gets the margins.
        /// </summary>
        /// <value>
        /// The margins.
        /// </value>
        FenleLio.Framework.IReadOnlyDictionary<string, IMargin> Margins { get; }
    }
}
